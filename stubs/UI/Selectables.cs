// Stand-in for UnityEngine.UI controls: Selectable (interactable, pressed state, sprite swap), Button, Toggle and InputField.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        /// <summary>
        /// Only the pressed and disabled sprites are kept; Unity's SpriteState also holds
        /// highlighted and selected ones.
        /// </summary>
        [SerializeField] Sprite m_PressedSprite, m_DisabledSprite;
        public Sprite pressedSprite { get => m_PressedSprite; set => m_PressedSprite = value; }
        public Sprite disabledSprite { get => m_DisabledSprite; set => m_DisabledSprite = value; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2 }

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [NonSerialized] bool m_Pressed;

        public SpriteState spriteState { get => m_SpriteState; set { m_SpriteState = value; Apply(); } }
        public bool interactable { get => m_Interactable; set { m_Interactable = value; Apply(); } }
        // As the editor sets it when the control is added: the object's own graphic.
        public Image image { get => (m_TargetGraphic ??= GetComponent<Graphic>()) as Image; set => m_TargetGraphic = value; }
        public bool isPressed => m_Pressed && IsInteractable();

        /// <summary>
        /// Only this flag counts here; Unity also lets an enclosing CanvasGroup block interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        // The pointer is held on the control (the host's hold and tap).
        public virtual void OnPointerDown(PointerEventData eventData) { m_Pressed = true; Apply(); }
        /// <summary>
        /// Press and release ignore eventData here, so every pointer button changes the pressed
        /// state; Unity reacts to the left button only.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { m_Pressed = false; Apply(); }

        // Sprite swap: the image shows the pressed or disabled sprite over its own while that state holds.
        void Apply()
        {
            var img = image;
            // Only sprite swap has an effect here; with the default ColorTint, Unity would tint
            // the target graphic, but here nothing changes.
            if (m_Transition != Transition.SpriteSwap || img == null) return;
            img.overrideSprite = !m_Interactable ? m_SpriteState.disabledSprite : isPressed ? m_SpriteState.pressedSprite : null;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; Show(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; Show(); } }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

        // Setting the text cuts it to the character limit, shows it and reports the change.
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
                if (value == m_Text) return;
                m_Text = value;
                Show();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        void Show()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }
    }
}
