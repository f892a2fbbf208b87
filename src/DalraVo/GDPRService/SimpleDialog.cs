/*
 * A dialog with a single text area whose text SetContent replaces.
 */
using UnityEngine;
using TMPro;

namespace DalraVo.GDPRService
{
    public class SimpleDialog : BaseDialog
    {
        [SerializeField]
        private TextMeshProUGUI content;

        public void SetContent(string text)
        {
            content.text = text;
        }
    }
}
