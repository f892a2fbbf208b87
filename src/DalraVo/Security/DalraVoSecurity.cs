/*
 * Encrypts a receipt validation request with a key derived from a shared secret. The result is one
 * Base64 string that holds both the IV and the ciphertext.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DalraVo.Security
{
    // Encryption of the receipt validation request (protocol shared with the validation server):
    // key = PBKDF2-HMAC-SHA256(sharedSecret, SALT, 10000 iterations, 32 bytes), AES-256-CBC, PKCS7,
    // random 16-byte IV; output = Base64(IV || ciphertext).
    public static class DalraVoSecurity
    {
        private static readonly byte[] SALT = Encoding.ASCII.GetBytes("DalraVo.IAP.ReceiptValidation");
        private const int ITERATIONS = 10000;
        private const int KEY_SIZE = 32;

        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            // Null and empty inputs are both rejected with ArgumentNullException, so an empty text
            // is never encrypted.
            if (string.IsNullOrEmpty(plainText))
                throw new ArgumentNullException(nameof(plainText));
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException(nameof(sharedSecret));

            // The key is derived on every call with the fixed SALT, so the same secret always
            // gives the same key, and each call pays the 10000 iterations.
            byte[] key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(sharedSecret), SALT, ITERATIONS,
                                                   HashAlgorithmName.SHA256, KEY_SIZE);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // A fresh IV on each call makes the same text encrypt differently every time.
                aes.GenerateIV();

                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                // PKCS7 pads to the 16-byte block, so a 5-byte text gives 16 bytes of ciphertext
                // and a 16-byte text gives 32.
                byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);

                // The IV comes first, so a 5-byte text gives 16 + 16 = 32 bytes, which Base64
                // turns into 44 characters.
                byte[] output = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, output, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, output, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(output);
            }
        }
    }
}
