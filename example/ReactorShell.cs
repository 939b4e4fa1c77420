/*
 * Turns each typed line into one action on the scene: a touch or focus on a component the hands
 * can reach, a jump of game time, a show or hide, a window, a mode, or a call through the
 * ListenerFrameComponent hub. Reach decides what may be touched, looking first under the NormalRun
 * window and then among all objects by name. Bad input is reported on the writer and the line is
 * dropped, so Run keeps returning true until "quit". PrintState reads back the same names
 * ReactorScene builds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using VallezaFramework;
using Object = UnityEngine.Object;

/// <summary>
/// Reads the typed commands that stand in for the headset's hands and for the calls other screens
/// make. The hands reach only what a headset could: nothing hidden, under a hidden parent, or whose
/// collider is off.
/// </summary>
public class ReactorShell
{
    private readonly TextWriter output;

    public ReactorShell(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>Runs one command line; false once the scene has ended.</summary>
    public bool Run(string line)
    {
        // Splitting at most once keeps the spaces inside the rest, so names such as "sl20 1" or
        // "tx14-4 (1)" pass whole. A blank line gives one empty word and falls to the empty case.
        // Commands are matched case-sensitively.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                break;
            case "tap":
                var tapped = Reach<Interactable>(rest);
                tapped?.OnClick.Invoke();
                break;
            case "hover":
            case "unhover":
                var focused = Reach<Interactable>(rest);
                if (focused != null)
                {
                    focused.HasFocus = words[0] == "hover";
                }
                break;
            case "press":
                Press(rest, 0);
                break;
            case "hold":
                // The number is taken after the last space so the path may hold spaces: "hold sl20
                // 1 2" presses "sl20 1" for 2 seconds, while "hold sl20 1" presses "sl20" for 1. A
                // line with no space before the number (split 0 or -1) does nothing.
                var split = rest.LastIndexOf(' ');
                if (split > 0 && TryNumber(rest.Substring(split + 1), out var held))
                {
                    Press(rest.Substring(0, split), held);
                }
                break;
            case "wait":
                if (TryNumber(rest, out var seconds))
                {
                    StandInEngine.Advance(seconds);
                }
                break;
            case "show":
            case "hide":
                // Checked here because DisplayEntity only logs a warning for an unknown name. No
                // process name is passed, so EntityReleaseProcess will not undo this.
                if (ReactorScene.Find(rest) == null)
                {
                    output.WriteLine("no such entity: " + rest);
                    break;
                }
                EntityFrameComponent.Instance.DisplayEntity(words[0] == "show", rest);
                break;
            case "open":
                // Looks the name up in the assembly that holds NormalRun, so a type in no
                // namespace is given by its plain name, such as "PracticeMode".
                var type = typeof(NormalRun).Assembly.GetType(rest);
                if (type == null || !type.IsSubclassOf(typeof(BaseWindow)))
                {
                    output.WriteLine("no such window: " + rest);
                    break;
                }
                // Any window instance can open another because ShowView finds the target by type;
                // a window that is already shown is left as it is.
                ReactorScene.Window.ShowView(type);
                break;
            case "mode":
                // Enum.TryParse also accepts numbers such as "7", which IsDefined then rejects;
                // "None" passes both checks. Names must match case, since TryParse is called
                // without ignoreCase.
                if (!Enum.TryParse<OperationModel>(rest, out var model) || !Enum.IsDefined(model))
                {
                    output.WriteLine("no such mode: " + rest);
                    break;
                }
                Object.FindObjectsOfType<ModelSelect>(true)[0].operationModel = model;
                break;
            case "load":
                // These four go through the hub; if EnvMoveSceneComponent has not registered its
                // methods, the hub logs a warning and nothing else happens.
                ListenerFrameComponent.Instance.envMoveSceneComponent.SetEnvMoveData();
                break;
            case "save":
                ListenerFrameComponent.Instance.envMoveSceneComponent.SaveEnvMoveData();
                break;
            case "unhook":
                ListenerFrameComponent.Instance.envMoveSceneComponent.RemoveListener();
                break;
            case "hook":
                ListenerFrameComponent.Instance.envMoveSceneComponent.AddListener();
                break;
            case "scan":
                // Any run of spaces separates the numbers. On a bad number, TryNumber reports it
                // and this branch prints the usage line as well; parsing stops at the first bad
                // number.
                var xyz = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (xyz.Length == 3 && TryNumber(xyz[0], out var x) && TryNumber(xyz[1], out var y) && TryNumber(xyz[2], out var z))
                {
                    ListenerFrameComponent.Instance.envMoveSceneComponent.SetScanQrCodePos(new Vector3(x, y, z));
                }
                else
                {
                    output.WriteLine("scan takes X Y Z");
                }
                break;
            case "state":
                PrintState();
                break;
            case "quit":
                // Returning false makes Program.Main stop reading; Main also sends quit once the
                // input runs out.
                StandInEngine.ClearScene();
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>A touch press and, seconds of game time later, the release.</summary>
    private void Press(string path, float seconds)
    {
        // A value of 0 or less presses and releases with no time advanced between them.
        var button = Reach<PressableButtonHoloLens2>(path);
        if (button == null)
        {
            return;
        }
        // IsTouching is set before ButtonPressed and cleared only after ButtonReleased, so
        // listeners of both events see a touch in progress.
        button.IsTouching = true;
        button.ButtonPressed.Invoke();
        if (seconds > 0)
        {
            StandInEngine.Advance(seconds);
        }
        button.ButtonReleased.Invoke();
        button.IsTouching = false;
    }

    /// <summary>
    /// T on a NormalRun window path or an entity name, if the hands can reach it.
    /// </summary>
    private T Reach<T>(string path) where T : Component
    {
        // A path relative to the window, such as "UI/Open", is tried first; only if that fails is
        // the name searched across the whole scene, where the first match wins.
        var target = ReactorScene.Window.transform.Find(path)?.gameObject ?? ReactorScene.Find(path);
        var component = target?.GetComponent<T>();
        if (component == null)
        {
            output.WriteLine("no such " + typeof(T).Name + ": " + path);
            return null;
        }
        var collider = target.GetComponent<BoxCollider>();
        // activeInHierarchy is false when the object or any parent is hidden. A disabled
        // BoxCollider also blocks, while objects with no BoxCollider, such as the buttons, pass
        // this test.
        if (!target.activeInHierarchy || (collider != null && !collider.enabled))
        {
            output.WriteLine("out of reach: " + path);
            return null;
        }
        return component;
    }

    private bool TryNumber(string text, out float value)
    {
        // The invariant culture makes "1.5" parse the same on every machine, and "1,5" is refused.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return true;
        }
        output.WriteLine("not a number: " + text);
        return false;
    }

    private void PrintState()
    {
        var window = ReactorScene.Window.transform;
        foreach (var readout in ReactorScene.Readouts)
        {
            var panel = window.Find("UI/" + readout);
            output.WriteLine(readout + ": " + panel.Find(readout + "Text").GetComponent<TextMeshProUGUI>().text + " " + Shown(panel.gameObject));
        }
        // Return's Select image sits directly under the window and the stations' under UI, so the
        // path is built per name; a name counts as highlighted while its Select image is active.
        var highlighted = new[] { "Return" }.Concat(ReactorScene.Stations).Where(b => window.Find((b == "Return" ? b : "UI/" + b) + "Select").gameObject.activeSelf).ToList();
        output.WriteLine("highlighted: " + (highlighted.Count > 0 ? string.Join(" ", highlighted) : "none"));
        // The switches are judged by the Open button alone and the stations by JiangShi alone.
        output.WriteLine("switches: " + Shown(window.Find("UI/Open").gameObject) + ", stations: " + Shown(window.Find("UI/JiangShi").gameObject));
        output.WriteLine("housings local Y: " + string.Join(", ", ReactorScene.Housings.Select(h => h + " " + Number(ReactorScene.Find(h).transform.localPosition.y))));
        output.WriteLine("labels shown: " + string.Join(" ", ReactorScene.Labels.Where(l => ReactorScene.Find(l).activeSelf)));
        output.WriteLine("mixers shown: " + string.Join(" ", ReactorScene.Mixers.Where(m => ReactorScene.Find(m).activeSelf)));
        output.WriteLine("mixer angles: " + string.Join(", ", ReactorScene.Mixers.Select(m => m + " " + Number(ReactorScene.Find(m).transform.localEulerAngles.y))));
        var env = ReactorScene.Find("Entity");
        output.WriteLine("Entity: position " + Vector(env.transform.position) + " angles " + Vector(env.transform.eulerAngles) + " scale " + Vector(env.transform.localScale) + " " + Shown(env));
        output.WriteLine("EnvMove " + Shown(ReactorScene.Find("EnvMove")) + ": " + string.Join(", ", ReactorScene.EnvMoveValues.Select(v => v + " " + ReactorScene.Find(v).GetComponent<TextMeshProUGUI>().text)));
        // Passing false leaves out inactive windows, so only the shown ones are listed.
        output.WriteLine("windows open: " + string.Join(" ", Object.FindObjectsOfType<BaseWindow>(false).Select(w => w.GetType().Name)));
        output.WriteLine("last sound: " + (StandInEngine.PlayedSounds.LastOrDefault() ?? "none"));
    }

    private static string Shown(GameObject gameObject)
    {
        return gameObject.activeSelf ? "(shown)" : "(hidden)";
    }

    private static string Number(float value)
    {
        // Up to six decimals with trailing zeros dropped: 0.7069578 prints as "0.706958",
        // -0.5434204 as "-0.54342" and 2 as "2".
        return value.ToString("0.######", CultureInfo.InvariantCulture);
    }

    private static string Vector(Vector3 value)
    {
        return "(" + Number(value.x) + ", " + Number(value.y) + ", " + Number(value.z) + ")";
    }
}
