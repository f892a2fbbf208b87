using UnityEngine;
using UnityEngine.UI;

// This panel is used for screenshot preview.
public class ScreenshotPanel : Panel
{
    public RawImage screenshotRawImage;

    private void OnEnable()
    {
        if (CaptureScreenshot.instance.ScreenshotTexture != null)
        {
            screenshotRawImage.texture = CaptureScreenshot.instance.ScreenshotTexture;
        }
    }
}
