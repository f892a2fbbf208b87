using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The developer panel's tuning field, the FPS counter and the button press feedback, on objects set
/// up as the scene holds them and driven through the console host's touch commands.
/// </summary>
public class UiTests
{
    static GameObject Ui(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    [Fact]
    public void TuningFieldShowsItsDefaultAndTheDefaultButtonPutsItBack()
    {
        TestGame.NewDevice();
        Engine.BeginScene();
        var config = Ui("AttackRange", Ui("Canvas").transform).AddComponent<ConfigValue>();
        config.input = Ui("Input", config.transform).AddComponent<InputField>();
        config.defaultButton = Ui("Default", config.transform).AddComponent<Button>();
        config.defaultButton.onClick.AddPersistentListener(config, "LoadDefaultValue");
        config.defaultValueText = Ui("DefaultText", config.transform).AddComponent<Text>();
        Engine.EndScene();

        config.SetDefaultValue(2.5f);
        config.LoadValue(4f);
        Assert.Equal("2.5", config.defaultValueText.text);
        Assert.Equal(4f, config.GetValue());

        ConsoleHost.Execute("type Input 7.25");
        Assert.Equal(7.25f, config.GetValue());
        ConsoleHost.Execute("tap Default");
        Assert.Equal(2.5f, config.GetValue());
    }

    [Fact]
    public void FpsCounterShowsAverageAndSmoothedFrameTimes()
    {
        TestGame.NewDevice();
        Engine.BeginScene();
        var counter = Ui("FPS").AddComponent<FPSCounter>();
        var text = Ui("Label", counter.transform).AddComponent<Text>();
        Engine.EndScene();

        Engine.Step();
        Assert.Equal("Avg: 16.7 ms (60 fps) Frame: 1.7 ms (600 fps)", text.text);
        Engine.Run(2f);
        Assert.StartsWith("Avg: 16.7 ms (60 fps) Frame: 16.7 ms (60 fps)", text.text);

        counter.ResetCounter();
        Engine.Step();
        Assert.Equal("Avg: 16.7 ms (60 fps) Frame: 1.7 ms (600 fps)", text.text);
    }

    [Fact]
    public void ButtonGrowsWhileHeldAndRestoresOnReleaseOrExit()
    {
        TestGame.NewDevice();
        var button = Ui("AttackButton", Ui("Canvas").transform);
        button.AddComponent<Button>();
        var scale = button.AddComponent<ChangeScaleForButton>();
        scale.scaleFactor = 1.2f;
        var pointer = new PointerEventData(null);

        ConsoleHost.Execute("hold AttackButton");
        Assert.Equal(1.2f, button.transform.localScale.x, 4);
        scale.OnPointerExit(pointer);
        Assert.Equal(Vector3.one, button.transform.localScale);
        scale.OnPointerEnter(pointer);
        Assert.Equal(1.2f, button.transform.localScale.x, 4);
        ConsoleHost.Execute("release AttackButton");
        Assert.Equal(Vector3.one, button.transform.localScale);

        scale.OnPointerEnter(pointer);
        ConsoleHost.Execute("tap AttackButton");
        Assert.Equal(Vector3.one, button.transform.localScale);
    }
}
