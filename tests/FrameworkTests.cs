/*
 * Exercise the framework pieces directly on a started scene: the listener hub once the framework
 * object is gone, the undoing of entity processes, the timing of named UniTask tasks on the
 * 60-frame clock, and the routing of MRTK button events through MRTKButtonListener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using VallezaFramework;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void TheHubDropsADestroyedComponentsEventsAndThenWarnsAndReturnsTheDefault()
    {
        Scene.Start();
        Assert.Equal(OperationModel.InKind, ListenerFrameComponent.Instance.modelSelect.GetOperationModel());

        UnityEngine.Object.Destroy(Scene.Find("VallezaFramework"));
        // Console.Out is swapped to capture the warning and restored in finally, so later tests
        // still print.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // With the framework object destroyed, the hub falls back to the default value, None,
            // and logs a warning naming the method; the audio call plays nothing.
            Assert.Equal(OperationModel.None, ListenerFrameComponent.Instance.modelSelect.GetOperationModel());
            ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("ModelSelect.GetOperationModel", output.ToString());
        Assert.Empty(StandInEngine.PlayedSounds);
    }

    [Fact]
    public void ReleasingAProcessUndoesItNewestFirstAndForgetsIt()
    {
        Scene.Start();
        var entities = EntityFrameComponent.Instance;

        entities.DisplayEntity("Test", true, "tx7", "tx8");
        entities.DisplayEntity("Test", false, "tx7");
        // Release undoes the newest first: undoing the hide shows tx7 again, then undoing the show
        // hides both.
        entities.EntityReleaseProcess("Test");
        Assert.False(Scene.Shown("tx7") || Scene.Shown("tx8"));

        entities.DisplayEntity(true, "tx8");
        // The process is forgotten after its first release, and tx8 was shown outside any process,
        // so it stays shown.
        entities.EntityReleaseProcess("Test");
        Assert.True(Scene.Shown("tx8"));
        Assert.True(entities.GetEntityState("tx8"));
    }

    [Fact]
    public void TasksRunTheirCountReplaceByNameAndStopWhenRemoved()
    {
        var shell = Scene.Start();
        var tasks = UniTaskFrameComponent.Instance;
        var runs = new List<string>();

        tasks.AddTask("twice", 0.5f, 2, () => runs.Add("start"), () => runs.Add("done"), () => runs.Add("twice"));
        tasks.AddTask("replaced", 0.5f, 1, null, null, () => runs.Add("old"));
        // Replacing "replaced" makes the old run return at its first check, so "old" never runs.
        tasks.AddTask("replaced", 0.5f, 1, null, null, () => runs.Add("new"));
        tasks.AddTask("endless", 0.5f, 0, null, null, () => runs.Add("endless"));
        shell.Run("wait 1.6");
        tasks.RemoveTask("endless");
        shell.Run("wait 1");

        // 0.5 s is 30 frames. At frame 30 "twice", "new" and "endless" run; at frame 60 "twice"
        // ends with "done" and "endless" runs again; at frame 90 "endless" runs. After removal at
        // frame 96, the run due at frame 120 returns without running.
        Assert.Equal(new[] { "start", "twice", "new", "endless", "twice", "done", "endless", "endless" }, runs);
    }

    [Fact]
    public void ButtonListenerWiresPressAndReleaseOnBothRoutesSkipsNullsAndRemoves()
    {
        Scene.Start();
        var button = Scene.Find("MoveXValueAdd");
        var interactable = button.GetComponent<Interactable>();
        var pressable = button.GetComponent<PressableButtonHoloLens2>();
        var receiver = (InteractableOnPressReceiver)interactable.InteractableEvents[0].Receiver;
        var calls = new List<string>();
        void Enter() => calls.Add("enter");
        void Released() => calls.Add("released");

        MRTKButtonListener.AddListener(interactable, pressable, Enter, null, null, Released);
        interactable.HasFocus = true;
        interactable.HasFocus = false;
        receiver.OnRelease.Invoke();
        pressable.ButtonReleased.Invoke();
        MRTKButtonListener.RemoveListener(interactable, pressable, Enter, null, null, Released);
        interactable.HasFocus = true;
        pressable.ButtonReleased.Invoke();

        // Focus on gives "enter" and focus off adds nothing. Both release routes give "released",
        // and after RemoveListener neither route calls anything.
        Assert.Equal(new[] { "enter", "released", "released" }, calls);
    }
}
