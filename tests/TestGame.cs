using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the program does, in a data folder of its own, so each test begins on a
/// new device; Restart starts the app again on the same device. Do and Screen are the console host's
/// commands and screen, as a player types and reads them; the other helpers reach the menu, a match or
/// the skins screen the way a player does. Test classes use them through `using static TestGame`.
/// </summary>
public static class TestGame
{
    public static string DataDir;

    public static GameManager Gm => GameManager.Instance;
    public static Human Player => Gm.player;
    public static UIManager Ui => UIManager.Instance;
    public static SaveState State => SaveManager.Instance.state;
    public static SkinController Skin(string name) => Gm.skinsList.Single(s => s.skinName == name);
    public static bool Top(Panel.Type type) => Ui.GetTopPanelOrPopupType() == type;

    // The menu of a device that has played before, its rewarded video loaded.
    public static void Menu()
    {
        ReturningDevice();
        Engine.Step();
    }

    public static void Match()
    {
        Menu();
        Do("tap PlayButton");
    }

    public static void Skins()
    {
        Menu();
        Do("tap SkinsButton");
        Engine.Step();
    }

    public static void Launch()
    {
        Restart();
        Engine.Step();
    }

    // The player is killed: the revive popup.
    public static void Die()
    {
        Player.TakeDamage(Gm.humans[1], 1000, Vector2.up);
        Assert.True(Engine.RunUntil(() => Top(Panel.Type.Revive), 3));
    }

    // The player is killed, the revive popup answered No: the menu.
    public static void DieToMenu()
    {
        Die();
        Do("tap NoThanksButton");
        Engine.Run(0.2f);
    }

    public static void NewDevice()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString("N"));
        Engine.Settings["STANDIN_DATA_DIR"] = DataDir;
        Restart();
    }

    // A device that has played before: the tutorial seen, the menu (the Dead panel) at launch.
    public static void ReturningDevice()
    {
        NewDevice();
        PlayerPrefs.SetInt("TutorialSeen", 1);
        SaveManager.Instance.SetFirstPlay(false);
        Restart();
    }

    public static void Do(string command) => ConsoleHost.Execute(command);

    public static string Screen()
    {
        var w = new StringWriter();
        ConsoleHost.ScreenPrinter(w);
        return w.ToString();
    }

    public static void Restart()
    {
        // A new process: the consent service's static events start without the last run's listeners.
        foreach (var f in typeof(DalraVo.GDPRService.GDPRService).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        Engine.Reset();
        GameStart.Build();
        Engine.Step();
    }
}
