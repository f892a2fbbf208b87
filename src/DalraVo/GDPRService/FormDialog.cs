/*
 * Extends the base dialog with a content text and one text input: callers set the message, clear
 * the input, and read the entered text back.
 */
using UnityEngine;
using TMPro;

namespace DalraVo.GDPRService
{
    public class FormDialog : BaseDialog
    {
        [SerializeField]
        private TextMeshProUGUI content;

        [SerializeField]
        private TMP_InputField input;

        public void Clear()
        {
            input.text = string.Empty;
        }

        public string GetData()
        {
            return input.text;
        }

        public void SetContent(string text)
        {
            content.text = text;
        }
    }
}
