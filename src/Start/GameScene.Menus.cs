using UnityEngine;

/// <summary>
/// The menus' parts the start adds to the scene beside what the inspector recorded: the channel's privacy and
/// sound buttons on the menu.
/// </summary>
public partial class GameScene
{
    internal void Menus()
    {
        // The channel SDK manager lives in the loader scene; nothing in the game calls its privacy and volume.
        var menu = ui.deadPanel.transform;
        Btn("PrivacyButton", menu, "PRIVACY", GalroMexSDKManager.instance, "showPrivacy");
        Btn("SoundOffButton", menu, "SOUND OFF", GalroMexSDKManager.instance, "SetVolumn", "0");
        Btn("SoundOnButton", menu, "SOUND ON", GalroMexSDKManager.instance, "SetVolumn", "100");
    }
}
