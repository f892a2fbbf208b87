/*
 * Shows and cycles the character's default skin. On enable it restores the saved skin index. The
 * next and previous buttons step that index with wrap-around, save it, and apply both the Spine
 * skin name and the body tint read from GameManager lists at that same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelector : MonoBehaviour
{
    int skinId;

    public Image bodyColor;
    public Spine.Unity.SkeletonGraphic skinAnimation;
    
    private void OnEnable()
    {
        StartCoroutine(Starter());
    }

    /// <summary>
    /// Waits until the Spine graphic has built its skeleton, plus one more frame, before calling
    /// SetSkin. The saved index must be valid for both defaultSkinNameList and humanColorList.
    /// </summary>
    IEnumerator Starter()
    {
        yield return new WaitWhile(() => skinAnimation.Skeleton == null);
        
        yield return null;
        
        skinId = SaveManager.Instance.state.defaultSkinId;
        skinAnimation.Skeleton.SetSkin(GameManager.Instance.defaultSkinNameList[skinId]);
        bodyColor.color = GameManager.Instance.humanColorList[skinId];
    }

    public void GetNextColor()
    {
        // Wraps around: with five skins, index 4 goes to 0, and GetPrevColor takes 0 to 4.
        if (skinId == GameManager.Instance.defaultSkinNameList.Count - 1)
        {
            skinId = 0;
        }
        else
        {
            skinId += 1;
        }

        SaveManager.Instance.SetDefaultSkinColor(skinId);
        skinAnimation.Skeleton.SetSkin(GameManager.Instance.defaultSkinNameList[skinId]);
        bodyColor.color = GameManager.Instance.humanColorList[skinId];
    }

    public void GetPrevColor()
    {
        if (skinId == 0)
        {
            skinId = GameManager.Instance.defaultSkinNameList.Count - 1;
        }
        else
        {
            skinId -= 1;
        }
        
        SaveManager.Instance.SetDefaultSkinColor(skinId);
        skinAnimation.Skeleton.SetSkin(GameManager.Instance.defaultSkinNameList[skinId]);
        bodyColor.color = GameManager.Instance.humanColorList[skinId];
    }
}
