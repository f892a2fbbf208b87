/*
 * A dialog with one text and one toggle: SetContent sets the text, and the toggle can be hidden,
 * set and read. GetToggle returns isOn even while the toggle's GameObject is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DalraVo.GDPRService
{
    public class ToggleDialog : BaseDialog
    {
        [SerializeField]
        private TextMeshProUGUI content;

        [SerializeField]
        private Toggle toggle;

        public void SetContent(string text)
        {
            content.text = text;
        }

        public void ActivateToggle(bool active)
        {
            toggle.gameObject.SetActive(active);
        }

        public void SetToggle(bool isOn)
        {
            toggle.isOn = isOn;
        }

        public bool GetToggle()
        {
            return toggle.isOn;
        }
    }
}
