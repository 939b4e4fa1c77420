/*
 * Drives the NormalRun window in a fresh scene per test, mixing shell commands (hover, press,
 * wait) with direct calls on ListenerFrameComponent.Instance.normalRun, and checks visibility, the
 * recorded sound list and mixer angles over simulated time. Most tests call ShowSwitch(true)
 * first, because the switch and station buttons start hidden when the window opens. Delayed
 * effects are checked with one wait just before and one just after the expected moment, so each
 * test pins the delay itself and not only its outcome.
 */
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using VallezaFramework;
using Xunit;

public class NormalRunTests
{
    [Fact]
    public void HoverShowsTheSelectImageAndFocusOffTheNoSelectImage()
    {
        // Scene.Start clears the shared static engine and rebuilds the scene, so it must run
        // before any lookup and keeps state from leaking between tests.
        var shell = Scene.Start();
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);

        // Hovering swaps the station's NoSelect image for its Select image, and unhovering swaps
        // them back; both images are checked each time so a stuck pair would fail.
        shell.Run("hover UI/KuangShi");
        Assert.True(Scene.Ui("UI/KuangShiSelect").gameObject.activeSelf);
        Assert.False(Scene.Ui("UI/KuangShiNoSelect").gameObject.activeSelf);
        shell.Run("unhover UI/KuangShi");
        Assert.False(Scene.Ui("UI/KuangShiSelect").gameObject.activeSelf);
        Assert.True(Scene.Ui("UI/KuangShiNoSelect").gameObject.activeSelf);
    }

    [Fact]
    public void StationReleaseWhileTouchedPlaysUnpressAndStartsThatStation245MsLater()
    {
        var shell = Scene.Start();
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);
        // Pressing Open and waiting 0.25 s records two sounds, and Skip(2) below steps over them
        // so only the station press is compared.
        shell.Run("press UI/Open");
        shell.Run("wait 0.25");

        shell.Run("press UI/ZhouShi");
        // A shell press records ButtonPress then ButtonUnpress, in that order.
        Assert.Equal(new[] { "ButtonPress", "ButtonUnpress" }, StandInEngine.PlayedSounds.Skip(2));
        // At 0.2 s jxf_lsjb is still hidden and at 0.25 s it is shown, which brackets the 245 ms
        // delay between release and the station change.
        shell.Run("wait 0.2");
        Assert.False(Scene.Shown("jxf_lsjb"));
        shell.Run("wait 0.05");
        Assert.True(Scene.Shown("jxf_lsjb"));
        Assert.True(Scene.Shown("tx13-2"));
        // Station one's JXF_jbj1 is hidden and its angle stays fixed, while jxf_lsjb's angle keeps
        // falling, so only the chosen station turns.
        Assert.False(Scene.Shown("JXF_jbj1"));
        var first = Scene.Angle("JXF_jbj1");
        var turning = Scene.Angle("jxf_lsjb");
        shell.Run("wait 0.5");
        Assert.Equal(first, Scene.Angle("JXF_jbj1"));
        Assert.True(Scene.Angle("jxf_lsjb") < turning);
    }

    [Fact]
    public void ReleaseAfterTheHandHasLeftTheButtonDoesNothing()
    {
        var shell = Scene.Start();
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);
        var button = Scene.Ui("UI/JiangShi").GetComponent<PressableButtonHoloLens2>();

        // Raising the button events directly, outside the shell's press, gives a release the
        // window ignores: only ButtonPress is recorded and tx12 stays hidden even 0.5 s later.
        button.ButtonPressed.Invoke();
        button.ButtonReleased.Invoke();
        shell.Run("wait 0.5");

        Assert.Equal(new[] { "ButtonPress" }, StandInEngine.PlayedSounds);
        Assert.False(Scene.Shown("tx12"));
    }

    [Fact]
    public void OpenBeforeAnyStationRunsStationOneAndCloseStopsIt()
    {
        var shell = Scene.Start();
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);

        shell.Run("press UI/Open");
        shell.Run("wait 0.25");
        // With no station chosen, Open starts station one. JXF_jbj1 then turns 60 degrees lower in
        // 0.5 s, which is 120 degrees per second, checked to 3 decimals.
        Assert.True(Scene.Shown("JXF_jbj1-1"));
        Assert.True(Scene.Shown("tx12-1"));
        var angle = Scene.Angle("JXF_jbj1");
        shell.Run("wait 0.5");
        Assert.Equal(angle - 60, Scene.Angle("JXF_jbj1"), 3);

        // Close hides tx12, and the angle read after it does not change over the next 0.5 s, so
        // the turning has stopped.
        shell.Run("press UI/Close");
        shell.Run("wait 0.25");
        Assert.False(Scene.Shown("tx12"));
        angle = Scene.Angle("JXF_jbj1");
        shell.Run("wait 0.5");
        Assert.Equal(angle, Scene.Angle("JXF_jbj1"));
    }

    [Fact]
    public void ReadoutsShowTwoDecimalsAndHideOnZero()
    {
        Scene.Start();
        var normalRun = ListenerFrameComponent.Instance.normalRun;
        // Each readout name gives its panel path ("UI/" + name) and its text object (name +
        // "Text"); the unit is appended straight after the number.
        var setters = new (string readout, System.Action<float> set, string unit)[]
        {
            ("XinChun", normalRun.SetXinChunValue, "kg"),
            ("BenGan", normalRun.SetBenGanValue, "kg"),
            ("LiuSuan", normalRun.SetLiuSuanValue, "kg"),
            ("WenDu", normalRun.SetWenDuValue, "℃")
        };
        foreach (var (readout, set, unit) in setters)
        {
            var panel = Scene.Ui("UI/" + readout).gameObject;
            set(12.345f);
            Assert.True(panel.activeSelf);
            Assert.Equal("12.35" + unit, Scene.Text(readout + "Text"));
            set(0);
            Assert.False(panel.activeSelf);
            set(-3);
            Assert.True(panel.activeSelf);
            Assert.Equal("-3.00" + unit, Scene.Text(readout + "Text"));
        }
    }

    [Fact]
    public void ShowSwitchShowsAndHidesTheSwitchesAndStationButtons()
    {
        Scene.Start();
        // The list includes each station's NoSelect image, so ShowSwitch toggles those images
        // together with the buttons.
        var paths = new[] { "UI/Open", "UI/OpenImg", "UI/Close", "UI/CloseImg", "UI/JiangShi", "UI/JiangShiNoSelect", "UI/KuangShi", "UI/KuangShiNoSelect", "UI/ZhouShi", "UI/ZhouShiNoSelect" };

        ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);
        Assert.All(paths, path => Assert.True(Scene.Ui(path).gameObject.activeSelf, path));
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(false);
        Assert.All(paths, path => Assert.False(Scene.Ui(path).gameObject.activeSelf, path));
    }

    [Fact]
    public void ReturnHidesTheWindowEndsTheRunShowsPracticeModeAndReopensWithoutDoubledHandlers()
    {
        var shell = Scene.Start();
        shell.Run("press Return");
        // The window is still active 0.2 s after Return and gone by 0.25 s, so closing waits out
        // the press feedback.
        shell.Run("wait 0.2");
        Assert.True(ReactorScene.Window.gameObject.activeSelf);
        shell.Run("wait 0.05");

        Assert.False(ReactorScene.Window.gameObject.activeSelf);
        // After closing, PracticeMode is shown and sl20 1's collider is off. Raising the hidden
        // Return button's event again adds no sound, so the count stays at the two sounds from the
        // first press.
        Assert.True(Scene.Find("PracticeMode").activeSelf);
        Assert.False(Scene.Find("sl20 1").GetComponent<BoxCollider>().enabled);
        Scene.Ui("Return").GetComponent<PressableButtonHoloLens2>().ButtonPressed.Invoke();
        Assert.Equal(2, StandInEngine.PlayedSounds.Count);

        // After reopening, one Return press records exactly two new sounds. Handlers attached
        // again on each open without being removed would record four.
        shell.Run("open NormalRun");
        Assert.True(ReactorScene.Window.gameObject.activeSelf);
        shell.Run("press Return");
        Assert.Equal(new[] { "ButtonPress", "ButtonUnpress" }, StandInEngine.PlayedSounds.Skip(2));
    }
}
