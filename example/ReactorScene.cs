/*
 * Creates, through the engine calls, the object tree that ReactorShell and the framework later
 * search by name and by path, so the names and active flags chosen here decide what the typed
 * commands can reach. Build clears the old scene and adds the framework hubs. It then adds the
 * entities, the canvas with its windows, and the scene components, and only after that runs a
 * frame and shows NormalRun. The name arrays are public because ReactorShell walks them to print
 * the state.
 */
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VallezaFramework;

/// <summary>
/// Builds the scene that Unity would load: the framework's components, ModelSelect and the button
/// sounds, the machine's entities under "Entity", the "Canvas" with the "EnvMove" panel and the
/// windows (child 10 is NormalRun), and the scene components. Then it runs the first frame and
/// opens the NormalRun window, as the practice menu would.
/// </summary>
public static class ReactorScene
{
    /// <summary>
    /// Paired by index with HousingPositions, so both arrays must keep the same length; Build reads
    /// HousingPositions[i] for each housing.
    /// </summary>
    public static readonly string[] Housings = { "sl20 1", "sl20 2", "sl20 3", "sl20" };
    public static readonly string[] Labels = { "tx0", "tx1", "tx2", "tx3", "tx4", "tx5", "tx6", "tx7", "tx7-1", "tx8", "tx9", "tx10", "tx11", "tx12", "tx12-1", "tx13-1", "tx13-1-1", "tx13-2", "tx13-2-1", "tx14-1", "tx14-2", "tx14-3", "tx14-4", "tx14-4 (1)" };
    public static readonly string[] Mixers = { "JXF_jbj1", "JXF_jbj1-1", "jxf_jsjb", "jxf_jsjb-1", "jxf_lsjb", "jxf_lsjb-1" };
    public static readonly string[] Readouts = { "XinChun", "BenGan", "LiuSuan", "WenDu" };
    /// <summary>
    /// Kind is the outer loop and axis the inner, giving nine names in the order MoveXValue,
    /// MoveYValue, MoveZValue, RotXValue and on to ScaleZValue.
    /// </summary>
    public static readonly string[] EnvMoveValues = (from kind in new[] { "Move", "Rot", "Scale" } from axis in new[] { "X", "Y", "Z" } select kind + axis + "Value").ToArray();

    // At rest these are shown, and these others hidden with the labels and the other mixers.
    private static readonly string[] ShownModels = { "JXF_under 1", "JXF_under_inside_nd", "JXF_jbj1", "JXF_nbjg" };
    private static readonly string[] HiddenModels = { "jxf_tianj", "light_grp", "fyf_effect", "JXF_under_TM", "jxf_byjb" };
    public static readonly string[] Stations = { "JiangShi", "KuangShi", "ZhouShi" };

    // The housings' resting places, the same that NormalRunSceneComponent.OnEnd writes back.
    private static readonly Vector3[] HousingPositions =
    {
        new Vector3(2.20459E-05f, 1.413916f, -0.5434204f),
        new Vector3(1.102295E-05f, 0.7069578f, -0.2717102f),
        new Vector3(2.20459E-05f, 1.413916f, -0.5434204f),
        new Vector3(2.20459E-05f, 1.413916f, -0.5434204f)
    };

    /// <summary>
    /// Throws when no NormalRun exists, since it indexes the first element of the returned array;
    /// hidden windows count, so it works before the window is shown.
    /// </summary>
    public static NormalRun Window => Object.FindObjectsOfType<NormalRun>(true)[0];

    /// <summary>The object of that name, hidden ones too, or null.</summary>
    public static GameObject Find(string name)
    {
        // Scans every object on each call and the first object with a matching name wins, which is
        // why Build never creates the same name twice.
        return Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == name);
    }

    public static void Build()
    {
        // Clears what an earlier Build left; otherwise a second build would leave duplicate names
        // and Find could return the older object.
        StandInEngine.ClearScene();

        var framework = new GameObject("VallezaFramework");
        // BaseWindow's Awake reads ListenerFrameComponent.Instance, so the hub is added ahead of
        // every window and scene component.
        framework.AddComponent<ListenerFrameComponent>();
        framework.AddComponent<EntityFrameComponent>();
        framework.AddComponent<UniTaskFrameComponent>();
        framework.AddComponent<ModelSelect>().operationModel = OperationModel.InKind;
        framework.AddComponent<AudioSource>();
        var buttonAudio = framework.AddComponent<ButtonAudioSceneComponent>();
        // Blank placeholder clips.
        buttonAudio.buttonPressAudio = AudioClip.Create("ButtonPress", 1, 1, 44100, false);
        buttonAudio.buttonUnpressAudio = AudioClip.Create("ButtonUnpress", 1, 1, 44100, false);

        var entity = new GameObject("Entity").transform;
        for (var i = 0; i < Housings.Length; i++)
        {
            var housing = Child(entity, Housings[i]);
            housing.transform.localPosition = HousingPositions[i];
            // With the BoxCollider off, ReactorShell.Reach reports each housing as out of reach
            // until other code enables its collider.
            housing.AddComponent<BoxCollider>().enabled = false;
            housing.AddComponent<MeshOutline>().enabled = false;
            housing.AddComponent<BoundingBox>().enabled = false;
            housing.AddComponent<Interactable>().InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnTouchReceiver() });
        }
        foreach (var name in ShownModels)
        {
            Child(entity, name);
        }
        // Mixers[0] is already in ShownModels, so Skip(1) keeps it from being created a second,
        // hidden time.
        foreach (var name in HiddenModels.Concat(Labels).Concat(Mixers.Skip(1)))
        {
            Child(entity, name, false);
        }
        Find("JXF_nbjg").transform.localPosition = new Vector3(0, 1.2f, -0.6f);

        var canvas = new GameObject("Canvas").transform;
        Child(canvas, "PracticeMode", false).AddComponent<PracticeMode>();
        var envMove = Child(canvas, "EnvMove").transform;
        // Each value gets a text child plus an Add and a Sub button, 27 children in all under
        // EnvMove.
        foreach (var value in EnvMoveValues)
        {
            Child(envMove, value).AddComponent<TextMeshProUGUI>();
            Button(envMove, value + "Add");
            Button(envMove, value + "Sub");
        }
        // Screens 2 to 9 fill child indices 2 to 9 after PracticeMode (0) and EnvMove (1), which
        // puts NormalRun at index 10.
        for (var i = 2; i < 10; i++)
        {
            Child(canvas, "Screen " + i);
        }
        // NormalRun starts hidden, so its InitView, InitListener and Init run only when ShowView
        // activates it below.
        BuildNormalRun(Child(canvas, "NormalRun", false));

        var sceneComponents = new GameObject("SceneComponents");
        sceneComponents.AddComponent<NormalRunSceneComponent>();
        sceneComponents.AddComponent<EnvMoveSceneComponent>();

        StandInEngine.Advance(0);
        // ShowView finds its target by type, so calling it on the PracticeMode instance still
        // opens the NormalRun window.
        Object.FindObjectsOfType<PracticeMode>(true)[0].ShowView(typeof(NormalRun));
    }

    private static void BuildNormalRun(GameObject window)
    {
        var root = window.transform;
        Button(root, "Return");
        // ReturnSelect starts hidden and ReturnNoSelect shown; PrintState lists a button as
        // highlighted only while its Select image is active.
        Child(root, "ReturnSelect", false).AddComponent<Image>();
        Child(root, "ReturnNoSelect").AddComponent<Image>();
        var ui = Child(root, "UI").transform;
        foreach (var readout in Readouts)
        {
            var panel = Child(ui, readout, false);
            panel.AddComponent<Image>();
            Child(panel.transform, readout + "Text").AddComponent<TextMeshProUGUI>();
        }
        foreach (var name in new[] { "Open", "Close" })
        {
            Child(ui, name + "Img").AddComponent<Image>();
            Button(ui, name);
        }
        foreach (var name in Stations)
        {
            Child(ui, name + "NoSelect").AddComponent<Image>();
            Child(ui, name + "Select", false).AddComponent<Image>();
            Button(ui, name);
        }
        // The component is added after all of its children, so every path under the window exists
        // before anything on it looks one up.
        window.AddComponent<NormalRun>();
    }

    private static GameObject Child(Transform parent, string name, bool isShow = true)
    {
        var child = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as they are instead
        // of adjusting them to keep the world pose.
        child.transform.SetParent(parent, false);
        child.SetActive(isShow);
        return child;
    }

    /// <summary>A pressable button: receiver 0 is the press receiver, receiver 1 the focus receiver.</summary>
    private static void Button(Transform parent, string name)
    {
        var button = Child(parent, name);
        // Order matters: MRTKButtonListener takes InteractableEvents[0] as the press receiver,
        // while it finds the focus receiver by type.
        button.AddComponent<Interactable>().InteractableEvents.AddRange(new[]
        {
            new InteractableEvent { Receiver = new InteractableOnPressReceiver() },
            new InteractableEvent { Receiver = new InteractableOnFocusReceiver() }
        });
        button.AddComponent<PressableButtonHoloLens2>();
    }
}
