/*
 * Shows the skin-unlock screen and localizes it on wake. When an ad-unlocked skin is reached, the
 * skins panel's ad flow yields SetSkinUnlockScreen. That coroutine puts the skin's background
 * sprite in place, then waits one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkinUnlockPanel : Panel
{   
    public Image unlockedSkinBackgroundImage;
    public GameObject twitterButton;
    public GameObject instagramButton;

    public IEnumerator SetSkinUnlockScreen(SkinController unlockedSkin)
    {
        unlockedSkinBackgroundImage.sprite = unlockedSkin.backgroundWithBody;
        yield return null;
    }

    public void ResetSkinUnlockScreen()
    {
        unlockedSkinBackgroundImage.sprite = null;
    }
    void Awake()
    {
        Debug.Log("解锁皮肤"+gameObject.name);
         // GetComponentsInChildren includes this object itself and skips inactive children, so
         // captions under inactive objects are left in English.
         Transform[] allChildren = transform.GetComponentsInChildren<Transform>();
        int i = 0;
        foreach (Transform child in allChildren)
        {
            Debug.Log("对象"+child.name+i);
		// The LowerTitle and Instagram children are hidden by name. The Instagram reference field
		// stays assigned but its object is switched off.
		if(child.name == "LowerTitle" || child.name == "Instagram")
           {
             child.gameObject.SetActive(false);
            }
            if (child.GetComponent<Text>() != null)
            {
                
                    Debug.Log("对象"+child.GetComponent<Text>().text);
                 if (child.GetComponent<Text>().text == "NEW SKIN UNLOCKED!")
                {
                    child.GetComponent<Text>().text = "新皮肤解锁!";
                }
               

              }
            i++;
        }
    }
}
