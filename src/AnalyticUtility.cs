/*
 * Holds the bucket tables and labels used for analytics, and wraps the transport layer's analytic
 * manager in static calls. Each dimension table maps a label to a threshold value, and the lists
 * give threshold values for user properties. The raw value and its table are passed to the manager
 * together, so the manager decides how a value is matched to a bucket. The Log methods build a new
 * string-keyed payload dictionary on each call and send it under one of the EventLabel names.
 */
using System.Collections.Generic;
using DalraVo.TransportLayer;
using UnityEngine;

public class AnalyticUtility
{
    /// <summary>
    /// Maps a label to a kill-count threshold, and each key embeds its own value. Steps are 1 apart
    /// up to 5, then 5 apart up to 50, then widen up to 250. A new bucket needs a key and a value
    /// that agree.
    /// </summary>
    public static Dictionary<string, int> KillDimension = new Dictionary<string, int>
    {
        {"Kills_0", 0},
        {"Kills_1", 1},
        {"Kills_2", 2},
        {"Kills_3", 3},
        {"Kills_4", 4},
        {"Kills_5", 5},
        {"Kills_10", 10},
        {"Kills_15", 15},
        {"Kills_20", 20},
        {"Kills_25", 25},
        {"Kills_30", 30},
        {"Kills_35", 35},
        {"Kills_40", 40},
        {"Kills_45", 45},
        {"Kills_50", 50},
        {"Kills_60", 60},
        {"Kills_75", 75},
        {"Kills_100", 100},
        {"Kills_150", 150},
        {"Kills_250", 250}
    };

    /// <summary>
    /// Score thresholds run from 0 to 100000. The steps are 250 or 500 wide through 5000 and then
    /// widen sharply.
    /// </summary>
    public static Dictionary<string, int> ScoreDimension = new Dictionary<string, int>
    {
        {"Score_0", 0},
        {"Score_100", 100},
        {"Score_250", 250},
        {"Score_500", 500},
        {"Score_750", 750},
        {"Score_1000", 1000},
        {"Score_1500", 1500},
        {"Score_2000", 2000},
        {"Score_2500", 2500},
        {"Score_3000", 3000},
        {"Score_3500", 3500},
        {"Score_4000", 4000},
        {"Score_4500", 4500},
        {"Score_5000", 5000},
        {"Score_6000", 6000},
        {"Score_7500", 7500},
        {"Score_10000", 10000},
        {"Score_25000", 25000},
        {"Score_50000", 50000},
        {"Score_100000", 100000}
    };

    /// <summary>
    /// Time thresholds run from 0 to 500, with steps of 5 up to 50 and wider steps after that.
    /// </summary>
    public static Dictionary<string, int> TimeDimension = new Dictionary<string, int>
    {
        {"Time_0", 0},
        {"Time_5", 5},
        {"Time_10", 10},
        {"Time_15", 15},
        {"Time_20", 20},
        {"Time_25", 25},
        {"Time_30", 30},
        {"Time_35", 35},
        {"Time_40", 40},
        {"Time_45", 45},
        {"Time_50", 50},
        {"Time_60", 60},
        {"Time_70", 70},
        {"Time_80", 80},
        {"Time_90", 90},
        {"Time_100", 100},
        {"Time_150", 150},
        {"Time_200", 200},
        {"Time_250", 250},
        {"Time_500", 500}
    };

    /// <summary>
    /// Thresholds for the rewarded-ad count property that AdUtility sets. The values are the same
    /// as the kill thresholds.
    /// </summary>
    public static List<int> RewardedList = new List<int>
    {
        0,1,2,3,4,5,10,15,20,25,30,35,40,45,50,60,75,100,150,250
    };

    /// <summary>
    /// The values are identical to RewardedList, but this is a separate list object, so editing one
    /// leaves the other unchanged.
    /// </summary>
    public static List<int> InterstitialList = new List<int>
    {
        0,1,2,3,4,5,10,15,20,25,30,35,40,45,50,60,75,100,150,250
    };

    public static class SkinLabel
    {
        public static readonly string DefaultSkinLabel = "DefaultSkinColorId";
    }

    /// <summary>
    /// These are the event names sent by the Log methods. Both LogUI_ButtonEvent overloads send
    /// UI_Button, LogUI_PopupEvent sends UI_Popup, and both LogGD_PlayerEvent overloads send
    /// GD_Player.
    /// </summary>
    public static class EventLabel
    {
        public static readonly string UIButtonLabel = "UI_Button";
        public static readonly string UIPopupLabel = "UI_Popup";
        public static readonly string GDPlayerLabel = "GD_Player";
    }

    /// <summary>
    /// Labels for user properties. AdUtility uses Interstitial and Rewarded, and each is paired
    /// with its own threshold list.
    /// </summary>
    public static class PropertyLabel
    {
        public static readonly string InterstitialPropertyLabel = "Interstitial";
        public static readonly string RewardedPropertyLabel = "Rewarded";
        public static readonly string KillsPropertyLabel = "Kills";
        public static readonly string ScorePropertyLabel = "Score";
        public static readonly string TimePropertyLabel = "Time";
    }

    /// <summary>
    /// Sends a named event with one integer value and no platform list.
    /// </summary>
    public static void SendEvent(string eventName, int value)
    {
        TransportLayer.AnalyticManager.SendEvent(eventName, value);
    }

    /// <summary>
    /// The params array lets callers name target platforms inline. TrySkin passes a one-element
    /// array that holds the enum's default value.
    /// </summary>
    public static void SendEvent(string eventName, params AnalyticPlatform[] platforms)
    {
        TransportLayer.AnalyticManager.SendEvent(eventName, platforms);
    }

    /// <summary>
    /// Builds a payload with three keys, StatusType, Stats and SkinName, in a fresh dictionary, so
    /// separate sends share no state.
    /// </summary>
    public static void LogGD_PlayerEvent(string statusType, string stats, string skinName)
    {
        Dictionary<string, object> logDictionary = new Dictionary<string, object>();
        logDictionary["StatusType"] = statusType;
        logDictionary["Stats"] = stats;
        logDictionary["SkinName"] = skinName;

        TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, logDictionary);
    }

    /// <summary>
    /// The payload is the same as the three-argument overload, but value goes to the manager as a
    /// separate argument rather than as a key in the dictionary.
    /// </summary>
    public static void LogGD_PlayerEvent(string statusType, string stats, string skinName, int value)
    {
        Dictionary<string, object> logDictionary = new Dictionary<string, object>();
        logDictionary["StatusType"] = statusType;
        logDictionary["Stats"] = stats;
        logDictionary["SkinName"] = skinName;

        TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, logDictionary, value);
    }

    /// <summary>
    /// skinName defaults to an empty string, so the SkinName key is present even when the caller
    /// omits the skin. A call with three strings resolves to this overload, not the ad overload.
    /// </summary>
    public static void LogUI_ButtonEvent(string screenType, string buttonName, string skinName = "")
    {
        Dictionary<string, object> logDictionary = new Dictionary<string, object>();
        logDictionary["ScreenType"] = screenType;
        logDictionary["ButtonName"] = buttonName;
        logDictionary["SkinName"] = skinName;

        TransportLayer.AnalyticManager.SendEvent(EventLabel.UIButtonLabel, logDictionary);
    }

    /// <summary>
    /// The ad variant puts AdStatus and AdCount in place of SkinName. It is selected only when a
    /// fourth, integer argument is given.
    /// </summary>
    public static void LogUI_ButtonEvent(string screenType, string buttonName, string adStatus, int adCount)
    {
        Dictionary<string, object> logDictionary = new Dictionary<string, object>();
        logDictionary["ScreenType"] = screenType;
        logDictionary["ButtonName"] = buttonName;
        logDictionary["AdStatus"] = adStatus;
        logDictionary["AdCount"] = adCount;

        TransportLayer.AnalyticManager.SendEvent(EventLabel.UIButtonLabel, logDictionary);
    }

    /// <summary>
    /// Sends a popup payload with two keys, ScreenType and Extra.
    /// </summary>
    public static void LogUI_PopupEvent(string screenType, string extra)
    {
        Dictionary<string, object> logDictionary = new Dictionary<string, object>();
        logDictionary["ScreenType"] = screenType;
        logDictionary["Extra"] = extra;

        TransportLayer.AnalyticManager.SendEvent(EventLabel.UIPopupLabel, logDictionary);
    }

    /// <summary>
    /// The three numbered slots each forward to the manager slot of the same number. The caller
    /// chooses which table goes into which slot.
    /// </summary>
    public static void SetCustomDimension01(int value, Dictionary<string, int> dimension)
    {
        TransportLayer.AnalyticManager.SetCustomDimension01(value, dimension);
    }

    public static void SetCustomDimension02(int value, Dictionary<string, int> dimension)
    {
        TransportLayer.AnalyticManager.SetCustomDimension02(value, dimension);
    }

    public static void SetCustomDimension03(int value, Dictionary<string, int> dimension)
    {
        TransportLayer.AnalyticManager.SetCustomDimension03(value, dimension);
    }

    /// <summary>
    /// Takes an explicit label instead of a numbered slot, together with the raw value and its
    /// threshold table.
    /// </summary>
    public static void SetCustomDimension(string label, int value, Dictionary<string, int> dimension)
    {
        TransportLayer.AnalyticManager.SetCustomDimension(label, value, dimension);
    }

    /// <summary>
    /// The integer overload sends the value with its threshold list for bucketing, while the string
    /// overload below sends the text as it is.
    /// </summary>
    public static void SetUserProperty(string propertyLabel, int value, List<int> valueList)
    {
        TransportLayer.AnalyticManager.SetUserProperty(propertyLabel, value, valueList);
    }

    public static void SetUserProperty(string propertyLabel, string value)
    {
        TransportLayer.AnalyticManager.SetUserProperty(propertyLabel, value);
    }
}
