/*
 * Gives each test a fresh scene: Start clears the shared static engine, points
 * PERSISTENT_DATA_PATH at a new temporary folder, builds the scene and returns a ReactorShell that
 * writes into Output. The other helpers look objects up by name, or by path under the window, so
 * they only work after Start.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

// The tests share one static engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene for a test, with its own data folder.</summary>
public static class Scene
{
    public static StringWriter Output { get; private set; }

    public static string DataPath { get; private set; }

    public static ReactorShell Start()
    {
        // The scene's async handlers resume on the frame loop, not on xunit's context.
        SynchronizationContext.SetSynchronizationContext(null);
        // With invariant culture, formatted readouts use "." as the decimal separator on any
        // machine, which keeps strings such as "12.35kg" exact.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        StandInEngine.ClearScene();
        // The GUID in "N" format gives every test its own data folder, so files from one run
        // cannot be read by the next.
        DataPath = Path.Combine(Path.GetTempPath(), "reactor-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        ReactorScene.Build();
        Output = new StringWriter();
        return new ReactorShell(Output);
    }

    public static GameObject Find(string name)
    {
        return ReactorScene.Find(name);
    }

    public static Transform Ui(string path)
    {
        return ReactorScene.Window.transform.Find(path);
    }

    public static bool Shown(string name)
    {
        return Find(name).activeSelf;
    }

    public static float Angle(string name)
    {
        return Find(name).transform.localEulerAngles.y;
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        // Each axis is compared to 3 decimal places rather than exactly.
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }
}
