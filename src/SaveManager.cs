/*
 * Keeps one SaveState in memory and saves it after every change. Each setter changes one field and
 * then rewrites the whole state. Save serializes the state, encrypts the text and stores it under
 * the "save" key. Load reverses those steps, or creates and saves a fresh state when the key is
 * absent. Skin records are found by name in the state's list, and the social rewards rotate a
 * shared next-button id.
 */
using System;
using UnityEngine;

public class SaveManager : MonoBehaviour {
	public SaveState state;
	private SaveState.SkinStatus tempSkinStatus;

	/// <summary>
	/// Only the first instance sets Instance and loads; a later one destroys this component,
	/// leaving the first as the single writer.
	/// </summary>
	private void Awake() {
		if (Instance == null)
		{
			Instance = this;
			Load();
		}
		else
		{
			Destroy(this);
		}
	}

	#region Save&Load&Reset
	public void Save() {
		PlayerPrefs.SetString("save", Helper.Encrypt(Helper.Serialize<SaveState>(state)));
		PlayerPrefs.Save();
	}

	public void Load() {
		if (PlayerPrefs.HasKey("save")) {
			state = Helper.Deserialize<SaveState>(Helper.Decrypt(PlayerPrefs.GetString("save")));
		} else {
			state = new SaveState();
			Save();
			Debug.Log("No save file found, creating a new one!");
		}
	}

	/// <summary>
	/// Deletes only the stored key, while the in-memory state is untouched, so the next setter call
	/// writes it back.
	/// </summary>
	public void ResetSave() {
		PlayerPrefs.DeleteKey("save");
	}
	#endregion

	#region -------- Write Save --------

	#region GameScore
	public void SetBestScore(int score) {
		state.bestScore = score;
		Save();
	}

	public void SetBestKill(int kill) {
		state.bestKill = kill;
		Save();
	}

	public void SetBestSurviveTime(int time) {
		state.bestSurviveTime = time;
		Save();
	}

	public void SetBestMaxCombo(int maxCombo) {
		state.bestMaxCombo = maxCombo;
		Save();
	}

	public void SetLastScore(int score) {
		state.lastScore = score;
		Save();
	}

	public void SetLastKill(int kill) {
		state.lastKill = kill;
		Save();
	}

	public void SetLastSurviveTime(int time) {
		state.lastSurviveTime = time;
		Save();
	}

	public void SetLastMaxCombo(int maxCombo) {
		state.lastMaxCombo = maxCombo;
		Save();
	}

	public void AddTotalKillCount(int kill) {
		state.totalKillCount += kill;
		Save();
	}
	#endregion

	public void SetFirstPlay(bool isFirstPlay) {
		state.isFirstPlay = isFirstPlay;
		Save();
	}

	#region Skin
	/// <summary>
	/// New skins start locked, with one false flag per piece; names are not checked for duplicates,
	/// and Find later returns the first match.
	/// </summary>
	public void AddSkinStatus(string skinName, bool isGotchaSkin, int gotchaSkinPieceArrayCount) {
		tempSkinStatus = new SaveState.SkinStatus();
		tempSkinStatus.name = skinName;
		tempSkinStatus.isLocked = true;
		tempSkinStatus.isGotchaSkin = isGotchaSkin;
		tempSkinStatus.gatchaSkinPieceArray = new bool[gotchaSkinPieceArrayCount];

		state.skinsStatus.Add(tempSkinStatus);

		Save();
	}

	public void UnlockSkin(string skinName)
	{
		// Find returns null for an unknown name, so the call still saves but changes nothing.
		tempSkinStatus = state.skinsStatus.Find(x => x.name == skinName);
		if (tempSkinStatus != null)
		{
			tempSkinStatus.isLocked = false;
		}
		Save();
	}

	public void AddGotchaPieceToSkinStatus(string skinName, int gotchaSkinPieceIndex)
    {
		tempSkinStatus = state.skinsStatus.Find(x => x.name == skinName);
		if(tempSkinStatus != null)
        {
            // Pieces are recorded only for gotcha skins, and the index must lie within the array
            // sized in AddSkinStatus.
            if (tempSkinStatus.isGotchaSkin)
            {
				tempSkinStatus.gatchaSkinPieceArray[gotchaSkinPieceIndex] = true;
			}
		}
		Save();
    }

	#region Equipped Skins
	
	public void SetEquippedSkinName(string skinName)
    {
		state.equippedSkinName = skinName;
		Save();
    }

	public void SetDefaultSkinColor(int skinId)
    {
		state.defaultSkinId = skinId;
		Save();
    }
	#endregion	
	#endregion

	#region Social With Skin Unlock
	public void LikeFacebook() {
		state.facebookLiked = true;
		// The follow methods advance socialButtonNextId in a cycle: Facebook sets 1, Twitter 2,
		// YouTube 3, Instagram back to 0.
		state.socialButtonNextId = 1;
		Save();
	}

	public void FollowTwitter() {
		state.twitterFollowed = true;
		state.socialButtonNextId = 2;
		Save();
	}

	public void SubscribeYoutube() {
		state.youtubeSubscribed = true;
		state.socialButtonNextId = 3;
		Save();
	}

	public void FollowInstagram() {
		state.instagramFollowed = true;
		state.socialButtonNextId = 0;
		Save();
	}

	public void AddRewardedCount()
    {
        state.rewardedCount++;
		Save();
	}

	public void AddInterstitialCount()
    {
		state.interstitialCount++;
		Save();
	}

	public void AddUnlockedSkinCount()
    {
		state.unlockedSkinCount++;
		Save();
    }

	public bool IsAllSocialNetworksFollowed()
    {
		return state.facebookLiked && state.twitterFollowed && state.youtubeSubscribed && state.instagramFollowed;
	}
	#endregion

	#region Watch Rewarded Ad To Get SkinPiece
	//记录观看获取碎片视频的上一个时间节点
	public void WatchedFreeSkinPieceAd()
    {
		// Stored as the ToBinary long written as text; GetFreeSkinPieceLastTime parses it with
		// Convert.ToInt64 and FromBinary, which keeps the local-time kind.
		state.freeSkinPieceLastTime = DateTime.Now.ToBinary().ToString();
		Save();
	}

	//获取观看视频的上一个时间节点
	public DateTime GetFreeSkinPieceLastTime()
    {
		return DateTime.FromBinary(Convert.ToInt64(state.freeSkinPieceLastTime));
	}
	#endregion

	public void UnlockAllSkins() {
		for(int i = 0; i < state.skinsStatus.Count; i++) {
			state.skinsStatus[i].isLocked = false;
		}
		Save();
	}
	#endregion

	#region -------- Read Save --------

	public static SaveManager Instance { get; set; }
	#endregion

	private void Start() {
		for(int i = 0; i < state.skinsStatus.Count; i++) {
			Debug.Log("名字" + state.skinsStatus[i].name);
			Debug.Log("是否解锁" + state.skinsStatus[i].isLocked.ToString());
		}

	}
	
	
}
