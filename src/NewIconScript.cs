/*
 * Shows a "new" badge while the PlayerPrefs key uniqId is still 0. Closing the skins panel sets
 * that key to 1, so the badge hides from the next enable on.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewIconScript : MonoBehaviour {

	public SkinController thisSkin;
	public string uniqId;

	void OnEnable()
	{
		if(PlayerPrefs.GetInt(uniqId) == 0)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
		
		// Runs after the key check, so it hides even an unseen Christmas-event skin's badge when
		// no game event is active.
		if(thisSkin.isChristmasEventSkin && GameManager.Instance.activeGameEvent == GameManager.GameEvent.None)
		{
			gameObject.SetActive(false);
		}
	}
	
	void Start () {
	
		UIManager.Instance.skinsPanel.OnClosed += OnClosedSkinsPanel_Handler;
	}
	
	void OnClosedSkinsPanel_Handler()
	{
		if(PlayerPrefs.GetInt(uniqId) == 0)
		{
			PlayerPrefs.SetInt(uniqId, 1);
		}
	}
}
