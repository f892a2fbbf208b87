using DalraVo.GDPRService;
using StandIn;
using UnityEngine;

/// <summary>
/// The start: loads the scenes as the built game does. The loader scene holds the channel SDK manager, which
/// keeps itself for the whole run and creates its ad clients one frame after it wakes; then the game's scene
/// (GameScene) is created with the fields Unity's editor would have set and woken in the order it was saved in.
/// The program and the tests both build through it.
/// </summary>
public static class GameStart
{
    public static void Build()
    {
        Engine.BeginScene();
        new GameObject("GalroMexSDKManager").AddComponent<GalroMexSDKManager>();
        Engine.EndScene();
        Engine.Step();

        Engine.BeginScene();
        var scene = new GameScene();
        scene.Managers();
        scene.Canvases();
        scene.Menus();
        scene.World();
        scene.Tune();
        scene.Pools();
        GDPRService gdpr = GDPRStart.Build();
        Engine.EndScene();
        gdpr.Initialize();
    }
}
