// Stand-in for TextMesh Pro (TMPro): TMP_InputField, whose text shows in its text component.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] string m_Text = "";

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; if (value != null) value.text = m_Text; } }
        public string text
        {
            get => m_Text;
            set { m_Text = value ?? ""; if (m_TextComponent != null) m_TextComponent.text = m_Text; }
        }
    }
}
