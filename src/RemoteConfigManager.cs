/*
 * Holds the game config as it arrives from RemoteSettings: EncryptedString keeps the encrypted
 * text as given. gameConfigData stays unset here, so its readers fall back to their own values.
 */
using System;

public class RemoteConfigManager
{
    public string EncryptedString { get; set; }

    public GameConfigData gameConfigData;
}

[Serializable]
public class GameConfigData
{
    public ChristmasConfig christmasConfig;
}

[Serializable]
public class ChristmasConfig
{
    // dd.MM.yyyy
    public string startDate;
    public string endDate;
}
