/*
 * A tabbed dialog where button i shows content i and stays disabled while its tab is selected.
 * Initialize wires the buttons and opens tab 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DalraVo.GDPRService
{
    public class MultiTabDialog : BaseDialog
    {
        [SerializeField]
        private Button[] tabButtons;
        [SerializeField]
        private TextMeshProUGUI[] tabTitles;
        [SerializeField]
        private TextMeshProUGUI[] contents;

        public void Initialize()
        {
            for(int i = 0; i < tabButtons.Length; i++)
            {
                // Copying i into tab gives each listener its own index; capturing the loop
                // variable would make every button use its final value.
                int tab = i;
                // Removing the old listeners first keeps repeated Initialize calls from stacking
                // duplicate handlers.
                tabButtons[i].onClick.RemoveAllListeners();
                tabButtons[i].onClick.AddListener(delegate { SelectTab(tab); });
            }
            SelectTab(0);
        }

        private void SelectTab(int tab)
        {
            // The loop covers contents and indexes tabButtons with the same i, so tabButtons needs
            // at least as many entries as contents.
            for(int i = 0; i < contents.Length; i++)
            {
                contents[i].gameObject.SetActive(i == tab);
                tabButtons[i].interactable = i != tab;
            }
        }

        public void SetTabTitle(int tab, string text)
        {
            tabTitles[tab].text = text;
        }

        public void SetContent(int tab, string text)
        {
            contents[tab].text = text;
        }
    }
}
