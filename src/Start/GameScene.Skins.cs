/*
 * Builds the skins screen under the given parent: a header, two tabs, a scroll view whose slider
 * holds the skin cards, the try-skin wheel panel, the watch-ad panel, and then every card.
 * SkinsPanel stores the slider's "Skins" child in skinsParent before it calls Cards, because Card
 * reads that field to parent and place each card. Cards therefore have to be made after that point
 * and in display order. Card builds the parts every skin shares, and AdCard, TryButton and
 * Collectable add to what it returns.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skins screen and its skin cards (designer data): the default skin first, then the standard skins, then
/// the collectable ones. The skin names are the Spine skins the fighters wear; Human.SetRandomSkin dresses the
/// fighters in the thirteen named here besides the default one, so each needs its card.
/// </summary>
public partial class GameScene
{
    /// <summary>
    /// Parent of all skin cards; its child count sets each new card's position and colour in Card.
    /// </summary>
    Transform skinsParent;

    SkinsPanel SkinsPanel(Transform parent, GameManager gm)
    {
        var skins = Panel<SkinsPanel>("SkinsPanel", parent, global::Panel.Type.Skins);
        var t = skins.transform;
        skins.skinsTitle = Label("SkinsHeader", t, "SKINS").gameObject;
        skins.skinsUIComponents = Ui("SkinsTabs", t);
        // The tab buttons call the panel's own slide methods, and their images are kept alongside
        // the two sprites set next.
        skins.normalSkinsButtonImage = Btn("StandardTabButton", skins.skinsUIComponents.transform, "Standard", skins, "SlideToNormalSkins").image;
        skins.proSkinsButtonImage = Btn("CollectableTabButton", skins.skinsUIComponents.transform, "Collectable", skins, "SlideToProSkins").image;
        skins.normalButtonSprite = Art("TabButton");
        skins.pressedButtonSprite = Art("TabButtonPressed");
        skins.skinsScrollView = Ui("SkinsScrollView", t);
        skins.skinsSlider = (RectTransform)Ui("SkinsSlider", skins.skinsScrollView.transform).transform;
        skinsParent = Ui("Skins", skins.skinsSlider).transform;
        // Unlike the other buttons here, this one targets the GameManager, not the panel.
        skins.skinsExitButton = Btn("SkinsExitButton", t, "X", gm, "CloseSkinsScene").gameObject;

        var trySkin = Add<TrySkin>(Ui("TrySkinPanel", t, false));
        trySkin.wheel = Picture("Wheel", trySkin.transform).transform;
        // The free slot sits at 45 and the ad slots at 135, 225 and 315, four angles 90 apart.
        trySkin.freeRotation = 45;
        trySkin.adRotationList.AddRange(new[] { 135f, 225f, 315f });
        skins.trySkinPanel = trySkin.gameObject;

        var watch = skins.watchSkinAdPanel = Ui("WatchSkinAdPanel", t, false);
        skins.skinAdPanelCharacterAnimation = Add<SkeletonGraphic>(Ui("SkinAdCharacter", watch.transform));
        skins.skinAdWatchCountText = Label("SkinAdWatchCount", watch.transform, "");
        skins.skinAdWaitingPanel = Ui("SkinAdWaiting", watch.transform);
        skins.skinAdWaitDescriptionText = Label("SkinAdWaitDescription", skins.skinAdWaitingPanel.transform, "");
        skins.skinAdCooldownText = Label("SkinAdCooldown", skins.skinAdWaitingPanel.transform, "");
        skins.skinAdReadyPanel = Ui("SkinAdReady", watch.transform);
        // This button gets no target or method here; only its reference is kept, in the scene's
        // watchAdOkButton.
        watchAdOkButton = Btn("WatchAdOkButton", skins.skinAdReadyPanel.transform, "WATCH");
        Btn("WatchAdCloseButton", watch.transform, "X", skins, "CloseSkinAdPanel");

        // Must follow the assignment of skinsParent above.
        Cards();
        return skins;
    }

    void Cards()
    {
        // Jazz is the first card, so it sits at x 0. It has no quest and gets a colour chooser
        // instead.
        var jazz = Card("jazz", "Jazz", "");
        jazz.isDefaultSkin = true;
        jazz.isLocked = false;
        var colors = Ui("ChooseColorPanel", jazz.transform);
        var selector = Add<ColorSelector>(colors);
        Label("Header", colors.transform, "Choose Color");
        selector.bodyColor = Picture("BodyColor", colors.transform);
        selector.skinAnimation = Add<SkeletonGraphic>(Ui("ColorSkin", colors.transform));
        Btn("PrevColorButton", colors.transform, "<", selector, "GetPrevColor");
        Btn("NextColorButton", colors.transform, ">", selector, "GetNextColor");
        jazz.chooseColorPanel = colors;

        // Counts kills over all games, while Mexican's 75 must come in a single game.
        var medic = Card("medic", "Medic", "Make 100 kills\nto unlock!");
        medic.killProgressCount = 100;
        // Only Medic and Bomber Tomato get a TRY button.
        TryButton(medic);
        Card("mexican", "Mexican", "Make 75 Kills in a \nsingle game to unlock!").oneGameKillCount = 75;
        Card("monsieur", "Monsieur", "Get 25000 scores in a\nsingle game to unlock!").scoreCount = 25000;
        Card("asian_fighter", "Asian Fighter", "Survive for 200 seconds\nin a game to unlock!").surviveTime = 200;
        Card("fish", "Fish", "Make a 10 combo\nto unlock!").maxComboCount = 10;
        Card("birdman", "Birdman", "Like us to unlock!").isLikeFacebookSkin = true;
        Card("viking", "Viking", "Follow us to unlock!").isFollowTwitterSkin = true;
        Card("L_man", "L-Man", "Subscribe to unlock!").isYoutubeSkin = true;
        Card("M_boy", "M-Boy", "Follow us to unlock!").isInstagramSkin = true;
        var tomato = AdCard("bomber_tomato", "Bomber Tomato", 3);
        TryButton(tomato);
        var pirate = Card("pirate", "Pirate", "Buy to unlock!");
        // Added after Card has hidden the locked panel's buttons, so it stays visible; it calls
        // androidPay with "pirate".
        Btn("pirateBuyButton", pirate.lockedPanel.transform, "BUY", pirate, "androidPay", "pirate");
        var deer = AdCard("Xmas_deer", "Xmas Deer", 5);
        deer.isChristmasEventSkin = true;
        deer.eventLockString = "Available on\nChristmas Event!";

        // Ninja and Snowman get rarity 1 and Robot gets 0.5.
        Collectable("ninja", "Ninja", 1f);
        Collectable("robot", "Robot", 0.5f);
        var snow = Collectable("snow", "Snowman", 1f);
        snow.isChristmasEventSkin = true;
        snow.eventLockString = "Available on\nChristmas Event!";
    }

    // A skin card: the skin on its background, locked (quest, progress and the follow, video or buy buttons) or
    // unlocked (equip button, equipped mark).
    SkinController Card(string skinName, string header, string quest)
    {
        var card = Ui(skinName, skinsParent);
        ((RectTransform)card.transform).anchoredPosition = new Vector2(300 * (skinsParent.childCount - 1), 0);
        var skin = Add<SkinController>(card);
        skin.skinName = skinName;
        skin.header = header;
        skin.isLocked = true;
        // The hue steps by 0.07 per card and wraps at 1: Jazz gets 0.07, the 15th card gets 1.05 %
        // 1 = 0.05, and Snowman gets 0.12. Both colour fields get the same value.
        skin.skinColor = skin.maxLevelParticleColor = Color.HSVToRGB(skinsParent.childCount * 0.07f % 1f, 0.7f, 0.9f);
        skin.background = Picture("Background", card.transform);
        // Sprites are looked up by skin name, and the hat sprite by the name plus "Hat".
        skin.backgroundWithBody = Art(skinName);
        skin.notificationHat = Art(skinName + "Hat");
        skin.bodyAnimation = Add<SkeletonGraphic>(Ui("Body", card.transform));
        skin.nameText = Label("Name", card.transform, header);

        var locked = skin.lockedPanel = Ui("LockedPanel", card.transform);
        // Every card gets all four social buttons, each calling doSkinActionWeb; the ad button
        // calls doSkinAction.
        skin.facebookButton = Btn(skinName + "FacebookButton", locked.transform, "Like", skin, "doSkinActionWeb").gameObject;
        skin.twitterButton = Btn(skinName + "TwitterButton", locked.transform, "Follow", skin, "doSkinActionWeb").gameObject;
        skin.youtubeButton = Btn(skinName + "YoutubeButton", locked.transform, "Subscribe", skin, "doSkinActionWeb").gameObject;
        skin.instagramButton = Btn(skinName + "InstagramButton", locked.transform, "Follow", skin, "doSkinActionWeb").gameObject;
        skin.adWatchButton = Btn(skinName + "AdButton", locked.transform, "WATCH", skin, "doSkinAction").gameObject;
        // Hides only the five buttons made so far. The progress panel is added after this loop and
        // stays shown.
        foreach (Transform button in locked.transform) button.gameObject.SetActive(false);

        skin.progressPanel = Ui("ProgressPanel", locked.transform);
        skin.questText = Label("Text", skin.progressPanel.transform, quest);
        skin.progressText = Label("Progress", skin.progressPanel.transform, "");
        // The equip button sits on the card, not the locked panel, so the loop above does not hide
        // it.
        skin.equipButton = Btn(skinName + "EquipButton", card.transform, "EQUIP", skin, "equipSkin").gameObject;
        skin.equippedArea = Picture("EquippedArea", card.transform, false).gameObject;
        skin.equippedTextImage = Picture("EquippedText", card.transform).gameObject;
        Label("Text", skin.equippedTextImage.transform, "EQUIPPED");
        return skin;
    }

    SkinController AdCard(string skinName, string header, int videos)
    {
        // The quest text is built from the count; 3 gives "Watch 3 videos\nto unlock!".
        var skin = Card(skinName, header, "Watch " + videos + " videos\nto unlock!");
        skin.isWatchAdSkin = true;
        skin.adWatchCount = videos;
        skin.adWatchCooldown = 1;
        return skin;
    }

    /// <summary>
    /// Placed on the card itself, outside the locked panel, so Card's hiding loop does not reach
    /// it.
    /// </summary>
    static void TryButton(SkinController skin)
        => skin.tryButton = Btn(skin.skinName + "TryButton", skin.transform, "TRY", skin, "GetTrySkinPanel").gameObject;

    // A collectable skin: four card pieces found in crates or as a free piece, the last one rarer.
    SkinController Collectable(string skinName, string header, float rarity)
    {
        var skin = Card(skinName, header, "Find card pieces\nto unlock!");
        skin.isGatchaSkin = true;
        skin.gatchaSkinRarityValue = rarity;
        // Four entries, one per piece; the fourth has half the value of the others.
        skin.gatchaSkinPieceRarityValueArray = new[] { 1f, 1f, 1f, 0.5f };
        skin.gatchaSkinPiecesParent = Ui("Pieces", skin.transform).transform;
        // Makes Piece1 to Piece4 and their sprites, e.g. "robotPiece3" for Robot's third piece.
        for (int i = 1; i <= 4; i++)
        {
            Picture("Piece" + i, skin.gatchaSkinPiecesParent);
            skin.gatchaSkinPieceSpriteList.Add(Art(skinName + "Piece" + i));
        }
        // Only collectable cards get a NEW icon. Its id is "New_" plus the skin name, e.g.
        // "New_ninja".
        var newIcon = Add<NewIconScript>(Label("NewIcon", skin.transform, "NEW").gameObject);
        newIcon.thisSkin = skin;
        newIcon.uniqId = "New_" + skinName;
        return skin;
    }
}
