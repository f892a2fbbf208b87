using System;
using System.IO;
using System.Reflection;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the program does, in a data folder of its own, so each test begins on a
/// new device; Restart starts the app again on the same device. Do and Screen are the console host's
/// commands and screen, as a player types and reads them.
/// </summary>
public static class TestGame
{
    public static string DataDir;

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
        UnityEngine.PlayerPrefs.SetInt("TutorialSeen", 1);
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
