/*
 * Swaps one tutorial label between the attack text and the sprint text stored on UIManager's
 * tutorial panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWeb : MonoBehaviour
{
    public Text tutorialText;

    public void ChangeToAttackText()
    {
        tutorialText.text = UIManager.Instance.tutorialPanel.attackString;
    }

    public void ChangeToSkillText()
    {
        tutorialText.text = UIManager.Instance.tutorialPanel.sprintString;
    }
}
