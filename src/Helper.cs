using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// The save format: the state is written as XML, then the text is scrambled with a repeating key and
/// stored as Base64. Decrypt and Deserialize undo the two steps.
/// </summary>
public static class Helper {
	private const string key = "arena-save";

	public static string Serialize<T>(T toSerialize) {
		XmlSerializer xml = new XmlSerializer(typeof(T));
		StringWriter writer = new StringWriter();
		xml.Serialize(writer, toSerialize);
		return writer.ToString();
	}

	public static T Deserialize<T>(string toDeserialize) {
		XmlSerializer xml = new XmlSerializer(typeof(T));
		StringReader reader = new StringReader(toDeserialize);
		return (T)xml.Deserialize(reader);
	}

	public static string Encrypt(string toEncrypt) {
		return System.Convert.ToBase64String(Scramble(Encoding.UTF8.GetBytes(toEncrypt)));
	}

	public static string Decrypt(string toDecrypt) {
		return Encoding.UTF8.GetString(Scramble(System.Convert.FromBase64String(toDecrypt)));
	}

	private static byte[] Scramble(byte[] data) {
		for (int i = 0; i < data.Length; i++)
			data[i] ^= (byte)key[i % key.Length];
		return data;
	}
}
