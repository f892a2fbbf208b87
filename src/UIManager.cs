/*
 * A singleton that switches UI panels and keeps a back-navigation history. ShowPanel activates the
 * requested panel and hides the old top panel unless a popup is being laid over a full panel. It
 * then pushes the old top onto a stack, and ReturnToPreviousPanel pops that stack to go back.
 * State lives in three fields: the top panel or popup, the current full panel, and the panel shown
 * just before the top. OpenedPanel subscribers are told the type of each panel that becomes top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public delegate void OpenPanelDelegate(Panel.Type panelType);

    /// <summary>
    /// The first Awake sets this field. Later instances destroy only this component, not their
    /// GameObject.
    /// </summary>
    public static UIManager Instance;

    /// <summary>
    /// Called after ShowPanel and ReturnToPreviousPanel with the type of the new top panel. It is
    /// checked for null, so it may have no subscribers.
    /// </summary>
    public OpenPanelDelegate OpenedPanel;

    [Header("Init")]
    public GamePanel gamePanel;
    public DeadPanel deadPanel;
    public SkinsPanel skinsPanel;
    public SkinUnlockPanel skinUnlockPanel;
    public TutorialPanel tutorialPanel;

    [Header("Panels")]
    public Panel firstPanel;
    public Panel ratePanel;
    public Panel revivePanel;
    public Panel screenshotPanel;
    public Panel connectionLostPanel;
    public Panel lockUIPanel;

    /// <summary>
    /// The topmost active panel, whether popup or full. It stays null until the first ShowPanel.
    /// </summary>
    Panel topPanelOrPopup;

    /// <summary>
    /// The back history. Its top entry is where ReturnToPreviousPanel goes next.
    /// </summary>
    Stack<Panel> previousPanels;

    /// <summary>
    /// The most recent non-popup panel shown. Popups never replace it.
    /// </summary>
    Panel currentPanel;

    Panel lastShownPanel;

    /// <summary>
    /// tempPanel and tempStack are scratch fields reused across calls. SelectPanel also writes
    /// tempPanel.
    /// </summary>
    Panel tempPanel;

    Stack<Panel> tempStack;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        // The history is created here, so navigation calls must not run before this Awake.
        previousPanels = new Stack<Panel>();

        revivePanel.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        tutorialPanel.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }

    public Panel.Type GetTopPanelOrPopupType()
    {
        if (topPanelOrPopup != null)
            return topPanelOrPopup.panelType;
        else
            return Panel.Type.None;
    }

    public Panel.Type GetCurrentPanelType()
    {
        if (currentPanel != null)
        {
            return currentPanel.panelType;
        }
        else
        {
            return Panel.Type.None;
        }
    }

    public Panel.Type GetLastPanelType()
    {
        if (lastShownPanel != null)
        {
            return lastShownPanel.panelType;
        }
        else
        {
            return Panel.Type.None;
        }
    }

    /// <summary>
    /// Peek reads the next back target without removing it.
    /// </summary>
    public Panel.Type GetFirstPreviousPanelType()
    {
        if (previousPanels.Count > 0)
        {
            return previousPanels.Peek().panelType;
        }
        else
        {
            return Panel.Type.None;
        }
    }

    public void ShowPanel(Panel.Type panelType, bool isPopup = false, bool removePreviousPanels = false)
    {
        if(removePreviousPanels)
        {
            previousPanels.Clear();
        }

        tempPanel = SelectPanel(panelType);

        // Panels marked always-popup ignore the isPopup argument.
        if (tempPanel.isAlwaysPopup)
        {
            tempPanel.isCurrentlyPopup = true;
        }
        else
        {
            tempPanel.isCurrentlyPopup = isPopup;
        }

        // With no full panel yet, the first panel shown is forced to be full. For example,
        // ShowPanel(Revive, true) at startup makes Revive the current panel.
        if(currentPanel == null)
        {
            tempPanel.isCurrentlyPopup = false;
        }

        if (!tempPanel.isCurrentlyPopup)
        {
            currentPanel = tempPanel;
        }

        if (topPanelOrPopup != null)
        {
            // The old top is hidden if it is a popup or if the new panel is full. Showing Revive
            // as a popup over Game leaves Game visible, and then showing Dead as a full panel
            // hides Revive.
            if (topPanelOrPopup.isCurrentlyPopup || !tempPanel.isCurrentlyPopup)
            {
                topPanelOrPopup.gameObject.SetActive(false);
            }

            // When the history has just been cleared, the old top is not pushed, so going back
            // cannot return to it.
            if (!removePreviousPanels)
            {
                previousPanels.Push(topPanelOrPopup);
            }

            if (topPanelOrPopup.filterImage != null)
            {
                topPanelOrPopup.filterImage.SetActive(false);
            }
        }

        // On the first call this becomes null.
        lastShownPanel = topPanelOrPopup;
        topPanelOrPopup = tempPanel;
        topPanelOrPopup.gameObject.SetActive(true);

        if (topPanelOrPopup.filterImage != null)
        {
            topPanelOrPopup.filterImage.SetActive(true);
        }

        if (OpenedPanel != null)
            OpenedPanel(topPanelOrPopup.panelType);
    }

    /// <summary>
    /// Adds to the history without showing anything, and leaves the top and current panels
    /// unchanged. An entry added to an empty stack is forced to be full, so the bottom of the
    /// history is never a popup.
    /// </summary>
    public void AddToPreviousPanels(Panel.Type panelType, bool isPopup = false, bool removePreviousPanels = false)
    {
        if (removePreviousPanels)
        {
            previousPanels.Clear();
        }

        tempPanel = SelectPanel(panelType);

        if (tempPanel.isAlwaysPopup)
        {
            tempPanel.isCurrentlyPopup = true;
        }
        else
        {
            tempPanel.isCurrentlyPopup = isPopup;
        }


        if (previousPanels.Count == 0)
        {
            tempPanel.isCurrentlyPopup = false;
        }

        previousPanels.Push(tempPanel);
    }

    /// <summary>
    /// Removes every entry of the given type, not just the first. The stack is emptied into
    /// tempStack and pushed back, which restores the original order. For example, a stack of Skins,
    /// Game, Skins, First from top to bottom becomes Game, First.
    /// </summary>
    public void RemoveFromPreviousPanels(Panel.Type panelTypeToRemove)
    {
        if (tempStack == null)
        {
            tempStack = new Stack<Panel>();
        }
        else
        {
            tempStack.Clear();
        }

        while (previousPanels.Count > 0)
        {
            tempPanel = previousPanels.Pop();
            if (tempPanel.panelType != panelTypeToRemove)
            {
                tempStack.Push(tempPanel);
            }
        }

        while(tempStack.Count > 0)
        {
            previousPanels.Push(tempStack.Pop());
        }
    }

    /// <summary>
    /// The closed panel is not pushed back onto the history, so each call shrinks the history by
    /// one. An empty history changes nothing and returns None.
    /// </summary>
    public Panel.Type ReturnToPreviousPanel()
    {
        if (previousPanels.Count > 0)
        {
            if (topPanelOrPopup.filterImage != null)
            {
                topPanelOrPopup.filterImage.SetActive(false);
            }

            lastShownPanel = topPanelOrPopup;
            topPanelOrPopup.gameObject.SetActive(false);
            topPanelOrPopup = previousPanels.Pop();
            topPanelOrPopup.gameObject.SetActive(true);

            // Going back to a popup leaves currentPanel pointing at the earlier full panel.
            if (!topPanelOrPopup.isCurrentlyPopup)
            {
                currentPanel = topPanelOrPopup;
            }

            if (topPanelOrPopup.filterImage != null)
            {
                topPanelOrPopup.filterImage.SetActive(true);
            }

            if (OpenedPanel != null)
                OpenedPanel(topPanelOrPopup.panelType);

            return topPanelOrPopup.panelType;
        }
        else
        {
            return Panel.Type.None;
        }
    }

    /// <summary>
    /// Returns the type that is on top of the history now. The pop runs after the delay, so the
    /// panel actually reached is whatever is on top at that time.
    /// </summary>
    public Panel.Type ReturnToPreviousPanelWithDelay(float delay)
    {
        StartCoroutine(ReturnToPreviousPanelCoroutine(delay));

        if (previousPanels.Count > 0)
        {
            return previousPanels.Peek().panelType;
        }
        else
        {
            return Panel.Type.None;
        }
    }

    IEnumerator ReturnToPreviousPanelCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        ReturnToPreviousPanel();
    }

    /// <summary>
    /// Maps a panel type to its serialized field. Any type not listed, such as None, falls back to
    /// deadPanel.
    /// </summary>
    Panel SelectPanel(Panel.Type panelType)
    {
        switch (panelType)
        {
            case Panel.Type.LockUI:
                tempPanel = lockUIPanel;
                break;
            case Panel.Type.ConnectionLost:
                tempPanel = connectionLostPanel;
                break;
            case Panel.Type.SkinUnlock:
                tempPanel = skinUnlockPanel;
                break;
            case Panel.Type.Skins:
                tempPanel = skinsPanel;
                break;
            case Panel.Type.Screenshot:
                tempPanel = screenshotPanel;
                break;
            case Panel.Type.Revive:
                tempPanel = revivePanel;
                break;
            case Panel.Type.Rate:
                tempPanel = ratePanel;
                break;
            case Panel.Type.Tutorial:
                tempPanel = tutorialPanel;
                break;
            case Panel.Type.First:
                tempPanel = firstPanel;
                break;
            case Panel.Type.Game:
                tempPanel = gamePanel;
                break;
            case Panel.Type.Dead:
                tempPanel = deadPanel;
                break;
            default:
                tempPanel = deadPanel;
                break;
        }

        return tempPanel;
    }
}
