/*
 * Drive the reactor scene through the shell's commands (show, press, hold, scan, mode, load, save,
 * quit, wait) and check the panel's value texts and the "Entity" transform that the
 * environment-move component sets. Each test starts from Scene.Start; the save tests rebuild the
 * scene with ReactorScene.Build after a quit, so that the data file outlives one scene.
 */
using System.IO;
using UnityEngine;
using VallezaFramework;
using Xunit;

public class EnvMoveTests
{
    private static Transform Env => Scene.Find("Entity").transform;

    private static string DataFile => Path.Combine(Scene.DataPath, "InKindEnvMoveData.json");

    [Fact]
    public void StartHidesThePanelAtScaleOneAndWiresItsButtons()
    {
        var shell = Scene.Start();

        Assert.False(Scene.Shown("EnvMove"));
        Scene.Near(Vector3.one, Scene.Find("EnvMove").transform.localScale);
        shell.Run("show EnvMove");
        shell.Run("press RotYValueSub");
        // The panel is shown only after start, so a single press still reaching the text proves
        // that the buttons were wired while it was hidden.
        Assert.Equal("-0.01", Scene.Text("RotYValue"));
    }

    [Fact]
    public void APressStepsOnceAndPlacesTheEntityFromTheScanAndAHoldRepeats()
    {
        var shell = Scene.Start();
        shell.Run("scan 1 2 3");
        shell.Run("show EnvMove");

        shell.Run("press MoveYValueAdd");
        shell.Run("press RotZValueSub");
        shell.Run("press ScaleXValueAdd");
        Assert.Equal("0.01", Scene.Text("MoveYValue"));
        // The scan sets the base (1, 2, 3), and the MoveY offset adds to it: y = 2 + 0.01 = 2.01.
        // RotZ steps down to -0.01 and ScaleX up to 1 + 0.01.
        Scene.Near(new Vector3(1, 2.01f, 3), Env.position);
        Scene.Near(new Vector3(0, 0, -0.01f), Env.eulerAngles);
        Scene.Near(new Vector3(1.01f, 1, 1), Env.localScale);
        Scene.Near(new Vector3(3.3219f, 2.1051f, 3.218f), GameObject.Find("Canvas").transform.GetChild(10).position);

        // A 0.45 s hold gives only the press's own step; a 1 s hold keeps stepping, landing
        // between 0.1 and 0.14, and nothing more is added after release.
        shell.Run("hold MoveXValueAdd 0.45");
        Assert.Equal("0.01", Scene.Text("MoveXValue"));
        shell.Run("hold MoveXValueAdd 1");
        var held = float.Parse(Scene.Text("MoveXValue"));
        Assert.InRange(held, 0.1f, 0.14f);
        shell.Run("wait 1");
        Assert.Equal(held, float.Parse(Scene.Text("MoveXValue")));

        // With the entity hidden, a hold gives only the single press step.
        shell.Run("hide Entity");
        shell.Run("hold MoveZValueAdd 1");
        Assert.Equal("0.01", Scene.Text("MoveZValue"));
    }

    [Fact]
    public void LoadInKindReadsTheFileOrStartsFromZeroAndOtherModesChangeNothing()
    {
        var shell = Scene.Start();
        shell.Run("show EnvMove");
        shell.Run("press MoveXValueAdd");
        // In the default mode, load is expected to give the zero state: offsets 0, scales 1, and
        // the entity at the origin.
        shell.Run("load");
        Assert.Equal("0", Scene.Text("MoveXValue"));
        Assert.Equal("1", Scene.Text("ScaleZValue"));
        Scene.Near(Vector3.zero, Env.position);

        shell.Run("press RotXValueAdd");
        shell.Run("save");
        // This press is thrown away, because load brings back the saved 0.01.
        shell.Run("press RotXValueAdd");
        shell.Run("load");
        Assert.Equal("0.01", Scene.Text("RotXValue"));
        Scene.Near(new Vector3(0.01f, 0, 0), Env.eulerAngles);

        foreach (var mode in new[] { "None", "Offline" })
        {
            shell.Run("mode " + mode);
            shell.Run("press RotXValueAdd");
            shell.Run("load");
            // Load must leave the pressed value alone in these modes: if the press stepped it,
            // 0.01 has become 0.02 and stays there.
            Assert.NotEqual("0.01", Scene.Text("RotXValue"));
        }
    }

    [Fact]
    public void SaveAndTheSceneEndWriteOnlyInKindAndLoadGivesTheValuesBack()
    {
        var shell = Scene.Start();
        shell.Run("mode Offline");
        shell.Run("save");
        shell.Run("mode None");
        shell.Run("quit");
        // Neither the save in Offline nor the quit in None may write the file.
        Assert.False(File.Exists(DataFile));

        ReactorScene.Build();
        shell.Run("show EnvMove");
        shell.Run("press MoveZValueSub");
        shell.Run("press ScaleYValueAdd");
        // Ending the scene in the default mode writes the file without an explicit save.
        shell.Run("quit");
        Assert.True(File.Exists(DataFile));

        ReactorScene.Build();
        shell.Run("load");
        Assert.Equal("-0.01", Scene.Text("MoveZValue"));
        Assert.Equal("1.01", Scene.Text("ScaleYValue"));
        Scene.Near(new Vector3(0, 0, -0.01f), Env.position);
    }

    [Fact]
    public void ScanMovesTheEntityAtOnceKeepingTheOffset()
    {
        var shell = Scene.Start();
        shell.Run("show EnvMove");
        shell.Run("press MoveXValueSub");

        shell.Run("scan 4 5 6");
        // The scan keeps the offset: x = 4 + (-0.01) = 3.99.
        Scene.Near(new Vector3(3.99f, 5, 6), Env.position);
    }

    [Fact]
    public void OfflineTheTickPlacesTheEntityFromTheOfflineDataAsGiven()
    {
        var shell = Scene.Start();
        var envMove = Object.FindObjectsOfType<EnvMoveSceneComponent>(true)[0];
        envMove.offlineEnvMoveData = new EnvMoveData_Offline { posx = 5, roty = 90, scalez = 2 };

        shell.Run("mode Offline");
        // 0.1 s is 6 frames, enough for the tick to place the entity from the offline data. The
        // fields that were not set give position 0, angle 0 and scale 1.
        shell.Run("wait 0.1");
        Scene.Near(new Vector3(5, 0, 0), Env.position);
        Scene.Near(new Vector3(0, 90, 0), Env.eulerAngles);
        Scene.Near(new Vector3(1, 1, 2), Env.localScale);
    }

    [Fact]
    public void RemoveListenerUnhooksTheButtonsAndTheTick()
    {
        var shell = Scene.Start();
        shell.Run("show EnvMove");
        ListenerFrameComponent.Instance.envMoveSceneComponent.RemoveListener();

        shell.Run("hold MoveXValueAdd 1");
        // A null text means that nothing wrote the value after RemoveListener.
        Assert.Null(Scene.Text("MoveXValue"));
        Scene.Near(Vector3.zero, Env.position);
    }
}
