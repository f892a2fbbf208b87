using StandIn;
using UnityEngine;

/// <summary>
/// The start: creates the objects the game's scene holds, sets the fields Unity's editor would have
/// set, then wakes them all as a scene load does. The program and the tests both build through it.
/// </summary>
public static class GameStart
{
    public static void Build()
    {
        Engine.SceneLoader = Build;
        Engine.BeginScene();
        new GameObject("TransportLayer").AddComponent<DalraVo.TransportLayer.TransportLayer>();
        new GameObject("SaveManager").AddComponent<SaveManager>();
        new GameObject("GalroMexSDKManager").AddComponent<GalroMexSDKManager>();
        new GameObject("IAPHandler").AddComponent<IAPHandler>();
        var gdpr = GDPRStart.Build();
        Engine.EndScene();
        gdpr.Initialize();
    }
}
