using System.Collections.Generic;

/// <summary>
/// Everything the game keeps between launches; SaveManager serializes it whole after each change.
/// A fresh state is a first play with no scores, no skins recorded and no skin equipped.
/// </summary>
public class SaveState {
	public int bestScore;
	public int bestKill;
	public int bestSurviveTime;
	public int bestMaxCombo;

	public int lastScore;
	public int lastKill;
	public int lastSurviveTime;
	public int lastMaxCombo;

	public int totalKillCount;
	public bool isFirstPlay = true;

	public List<SkinStatus> skinsStatus = new List<SkinStatus>();
	public string equippedSkinName;
	public int defaultSkinId;

	public bool facebookLiked;
	public bool twitterFollowed;
	public bool youtubeSubscribed;
	public bool instagramFollowed;
	public int socialButtonNextId;

	public int rewardedCount;
	public int interstitialCount;
	public int unlockedSkinCount;

	public string freeSkinPieceLastTime;

	public class SkinStatus {
		public string name;
		public bool isLocked;
		public bool isGotchaSkin;
		public bool[] gatchaSkinPieceArray;
	}
}
