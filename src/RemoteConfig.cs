/*
 * The remote config asset: the RemoteSettings key the game config arrives under, and the default
 * (encrypted) config used while no remote value is there.
 */
using UnityEngine;

public class RemoteConfig : ScriptableObject
{
    public string remoteSettingsKey;
    public string defaultSettings;
}
