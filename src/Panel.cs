/*
 * Tags a UI panel with its role, its popup flags and an optional filter image.
 */
using UnityEngine;

public class Panel : MonoBehaviour {
	
	/// <summary>
	/// Values after None are spaced by ten; None is 0.
	/// </summary>
	public enum Type
	{
		None,
		Game = 10,
		Dead = 20,
		First = 30,
		Tutorial = 40,
		Rate = 50,
		Settings = 60,
		Revive = 70,
		Screenshot = 80,
		Skins = 90,
		SkinUnlock = 100,
		ConnectionLost = 110,
		SkillPopup = 120,
		WatchSkinAdPanel = 130,
		TrySkinPanel = 140,
        LockUI = 150
    };
	
	public Type panelType;
	public bool isAlwaysPopup;
	[HideInInspector]public bool isCurrentlyPopup;
	
	public GameObject filterImage;
}
