/*
 * A reusable Unity UI dialog that starts hidden, shows and hides its own panel, and lets callers
 * subscribe to clicks on up to four buttons. Hide is the hub: the close button, outside clicks
 * when cancelable, and the positive, negative and neutral buttons while autoHide is on all route
 * to it. Each Hide resets those buttons' listeners back to just Hide and turns the negative button
 * off, so callers re-add listeners and reactivate it before every Show. The optional block object
 * follows the shown state while autoBlock is on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace DalraVo.GDPRService
{
    public class BaseDialog : MonoBehaviour
    {
        /// <summary>
        /// The dialog's own RectTransform, used both as the visibility target and as the hit area
        /// for outside-click cancelling.
        /// </summary>
        private RectTransform panel;

        [SerializeField]
        protected ScrollRect scrollRect;
        [SerializeField]
        private Button positiveButton;
        [SerializeField]
        private Button negativeButton;
        [SerializeField]
        private Button neutralButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI positiveTitle;
        [SerializeField]
        private TextMeshProUGUI negativeTitle;
        [SerializeField]
        private TextMeshProUGUI neutralTitle;
        /// <summary>
        /// Optional object activated alongside the dialog while autoBlock is on, and deactivated on
        /// every Hide.
        /// </summary>
        public GameObject block;

        private bool cancelable;

        /// <summary>
        /// Lets SetAutoBlock turn the block on only while the dialog is actually up.
        /// </summary>
        private bool isShown;

        /// <summary>
        /// While true, the positive, negative and neutral buttons each carry a Hide listener; Awake
        /// and every Hide read it to decide that wiring.
        /// </summary>
        private bool autoHide = true;

        private bool autoBlock = true;

        private void Awake()
        {
            panel = gameObject.GetComponent<RectTransform>();
            // The negative button and the panel start inactive, so nothing shows until Show, and
            // the negative button not until ActivateNegativeButton(true).
            if(negativeButton != null)
            {
                negativeButton.gameObject.SetActive(false);
            }
            panel.gameObject.SetActive(false);
            if(positiveButton != null && autoHide)
            {
                positiveButton.onClick.AddListener(Hide);
            }

            if(negativeButton != null && autoHide)
            {
                negativeButton.onClick.AddListener(Hide);
            }

            if(neutralButton != null && autoHide)
            {
                neutralButton.onClick.AddListener(Hide);
            }

            // The close button hides the dialog whatever autoHide is.
            if(closeButton != null)
            {
                closeButton.onClick.AddListener(Hide);
            }
        }

        private void Update()
        {
            // GetMouseButton is true on every frame the button is held, so a press or drag outside
            // the panel's screen rectangle hides the dialog; the activeSelf check keeps this idle
            // while hidden.
            if(cancelable && Input.GetMouseButton(0) && panel.gameObject.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(panel, Input.mousePosition))
            {
                Hide();
            }
        }

        public void SetCancelable(bool cancelable)
        {
            this.cancelable = cancelable;
        }

        public void SetAutoHide(bool autoHide)
        {
            // Acts only on a change, so repeated calls with the same value add no second Hide
            // listener.
            if(this.autoHide != autoHide)
            {
                if(autoHide)
                {
                    this.autoHide = true;
                    positiveButton.onClick.AddListener(Hide);
                    negativeButton.onClick.AddListener(Hide);
                    neutralButton.onClick.AddListener(Hide);
                }
                else
                {
                    this.autoHide = false;
                    positiveButton.onClick.RemoveListener(Hide);
                    negativeButton.onClick.RemoveListener(Hide);
                    neutralButton.onClick.RemoveListener(Hide);
                }
            }
        }

        public void SetAutoBlock(bool state)
        {
            // Enabling shows the block at once only if the dialog is already shown, otherwise Show
            // will do it; disabling hides the block immediately.
            if(state)
            {
                autoBlock = true;
                if(isShown && block != null)
                {
                    block.SetActive(true);
                }
            }
            else
            {
                autoBlock = false;
                if(block != null)
                {
                    block.SetActive(false);
                }
            }
        }

        public void SetPositiveTitle(string text)
        {
            if(positiveTitle != null)
            {
                positiveTitle.text = text;
            }
        }

        public void SetNegativeTitle(string text)
        {
            if(negativeTitle != null)
            {
                negativeTitle.text = text;
            }
        }

        public void SetNeutralTitle(string text)
        {
            if(neutralTitle != null)
            {
                neutralTitle.text = text;
            }
        }

        public void SetTitle(string text)
        {
            title.text = text;
        }

        public void ActivateNegativeButton(bool active)
        {
            if(negativeButton != null)
            {
                negativeButton.gameObject.SetActive(active);
            }
        }

        public void ActivateNeutralButton(bool active)
        {
            if(neutralButton != null)
            {
                neutralButton.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// With autoHide on, listeners added here last only until the next Hide, which clears and
        /// rewires the button.
        /// </summary>
        public void AddOnPositiveListener(UnityAction listener)
        {
            if(positiveButton != null)
            {
                positiveButton.onClick.AddListener(listener);
            }
        }
        public void AddOnNegativeListener(UnityAction listener)
        {
            if(negativeButton != null)
            {
                negativeButton.onClick.AddListener(listener);
            }
        }

        public void AddOnNeutralListener(UnityAction listener)
        {
            if(neutralButton != null)
            {
                neutralButton.onClick.AddListener(listener);
            }
        }

        /// <summary>
        /// Listeners added here are cleared by every Hide, whatever autoHide is.
        /// </summary>
        public void AddOnCloseListener(UnityAction listener)
        {
            if(closeButton != null)
            {
                closeButton.onClick.AddListener(listener);
            }
        }

        public void Show()
        {
            panel.gameObject.SetActive(true);
            if(scrollRect != null)
            {
                // 1 is the top of the content, so each Show starts scrolled to the top.
                scrollRect.verticalNormalizedPosition = 1;
            }
            isShown = true;
            if(autoBlock && block != null)
            {
                block.SetActive(true);
            }
        }

        public void Hide()
        {
            // Because Hide turns the negative button off, a dialog that needs it must call
            // ActivateNegativeButton(true) again before its next Show.
            if(negativeButton != null)
            {
                negativeButton.gameObject.SetActive(false);
            }
            panel.gameObject.SetActive(false);
            isShown = false;
            // RemoveAllListeners drops every caller-added listener before Hide is put back; with
            // autoHide off these three buttons keep their listeners across hides.
            if(positiveButton != null && autoHide)
            {
                positiveButton.onClick.RemoveAllListeners();
                positiveButton.onClick.AddListener(Hide);
            }

            if(negativeButton != null && autoHide)
            {
                negativeButton.onClick.RemoveAllListeners();
                negativeButton.onClick.AddListener(Hide);
            }

            if(neutralButton != null && autoHide)
            {
                neutralButton.onClick.RemoveAllListeners();
                neutralButton.onClick.AddListener(Hide);
            }

            if(closeButton != null)
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(Hide);
            }

            // The block is deactivated even when autoBlock is off.
            if(block != null)
            {
                block.SetActive(false);
            }
        }
    }
}
