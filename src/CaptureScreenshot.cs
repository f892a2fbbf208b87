/*
 * Takes the screenshots the screenshot and skin-unlock popups show and share. Pictures are blank
 * placeholders of the screen size: nothing is rendered.
 */
using System.Collections;
using UnityEngine;

public class CaptureScreenshot : MonoBehaviour
{
    public enum ScreenshotType
    {
        IN_GAME,
        UNLOCKED_SKIN
    }

    public static CaptureScreenshot instance;

    [HideInInspector]
    public bool isDone;
    [HideInInspector]
    public Texture2D ScreenshotTexture;
    [HideInInspector]
    public Texture2D ScreenshotWithLogoTexture;

    private void Awake()
    {
        instance = this;
    }

    public IEnumerator TakeScreenshotCoroutine(ScreenshotType screenshotType)
    {
        isDone = false;
        // Waits until the frame has been drawn.
        yield return new WaitForEndOfFrame();

        ScreenshotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        isDone = true;
    }

    public void CreateScreenshotwithLogo()
    {
        ScreenshotWithLogoTexture = new Texture2D(ScreenshotTexture.width, ScreenshotTexture.height, TextureFormat.RGB24, false);
    }

    public void ClearScreenshots()
    {
        ScreenshotTexture = null;
        ScreenshotWithLogoTexture = null;
        isDone = false;
    }
}
