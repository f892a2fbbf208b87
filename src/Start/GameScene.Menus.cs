using UnityEngine;

/// <summary>
/// The menus' parts the start adds to the scene beside what the inspector recorded: the watch-ad panel's opener
/// on each video skin's card, and the channel's privacy and sound buttons on the menu.
/// </summary>
public partial class GameScene
{
    internal void Menus()
    {
        // SkinsPanel.GetSkinAdPanel takes the skin, its number of videos and its card: three arguments, which the
        // inspector cannot record, so the listener is added here.
        foreach (Transform card in skinsParent)
        {
            var skin = card.GetComponent<SkinController>();
            if (!skin.isWatchAdSkin || skin.isChristmasEventSkin) continue;
            Btn(skin.skinName + "VideosButton", skin.lockedPanel.transform, "VIDEOS")
                .onClick.AddListener(() => ui.skinsPanel.GetSkinAdPanel(skin.skinName, skin.adWatchCount, skin));
        }

        // The channel SDK manager lives in the loader scene; nothing in the game calls its privacy and volume.
        var menu = ui.deadPanel.transform;
        Btn("PrivacyButton", menu, "PRIVACY", GalroMexSDKManager.instance, "showPrivacy");
        Btn("SoundOffButton", menu, "SOUND OFF", GalroMexSDKManager.instance, "SetVolumn", "0");
        Btn("SoundOnButton", menu, "SOUND ON", GalroMexSDKManager.instance, "SetVolumn", "100");
    }
}
