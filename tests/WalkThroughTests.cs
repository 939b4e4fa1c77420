/*
 * Follows the guided walk-through. Housings sl20 1, sl20 2, sl20 3 and sl20 are each tapped to
 * open, run a timed step that shows labels and counts a readout up, and are tapped again to close,
 * which arms the next housing; after the last close the switches appear. Armed checks the three
 * components that make a housing tappable, Y reads its local height, and OpenAndCloseHousingOne
 * replays the first step so later tests start at housing two. Further tests call StartRun directly
 * and check what Return resets.
 */
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using VallezaFramework;
using Xunit;

public class WalkThroughTests
{
    /// <summary>
    /// A housing counts as armed only when its BoxCollider, MeshOutline and BoundingBox are all
    /// enabled.
    /// </summary>
    private static bool Armed(string housing)
    {
        var entity = Scene.Find(housing);
        return entity.GetComponent<BoxCollider>().enabled && entity.GetComponent<MeshOutline>().enabled && entity.GetComponent<BoundingBox>().enabled;
    }

    private static float Y(string housing)
    {
        return Scene.Find(housing).transform.localPosition.y;
    }

    private static ReactorShell OpenAndCloseHousingOne()
    {
        var shell = Scene.Start();
        shell.Run("tap sl20 1");
        // 17 s is exactly when housing one is armed again: 2 s to open plus the gauge count that
        // ends at 16.9 s. The 2.5 s after the closing tap covers the 2 s close and the 0.5 s
        // before sl20 2 is armed.
        shell.Run("wait 17");
        shell.Run("tap sl20 1");
        shell.Run("wait 2.5");
        return shell;
    }

    [Fact]
    public void OnInitShowsTheStartingModelsAndFirstLabels()
    {
        Scene.Start();

        Assert.False(Scene.Shown("JXF_under 1"));
        Assert.False(Scene.Shown("JXF_under_inside_nd"));
        Assert.All(new[] { "jxf_tianj", "light_grp", "fyf_effect", "JXF_under_TM", "jxf_byjb" }, name => Assert.True(Scene.Shown(name), name));
        Assert.Equal(new[] { "tx0", "tx3", "tx6", "tx9" }, ReactorScene.Labels.Where(Scene.Shown));
    }

    [Fact]
    public void HousingOneOpensCountsTheGaugeAndClosesToArmHousingTwo()
    {
        var shell = Scene.Start();
        var housing = Scene.Find("sl20 1").transform;

        shell.Run("tap sl20 1");
        Assert.False(Armed("sl20 1"));
        // A second click while the housing is disarmed must not restart the step; every timing
        // below still matches the single tap.
        housing.GetComponent<Interactable>().OnClick.Invoke();
        shell.Run("wait 1.9");
        Assert.True(Scene.Shown("tx0"));
        shell.Run("wait 0.1");
        Assert.Equal(1.747f, housing.localPosition.y);
        // While rising to y 1.747, the housing also turns to a y angle of 720 degrees.
        Assert.Equal(720f, housing.localEulerAngles.y);
        Assert.False(Scene.Shown("tx0"));
        Assert.True(Scene.Shown("tx1") && Scene.Shown("tx14-4 (1)") && Scene.Shown("tx2"));
        shell.Run("wait 0.9");
        Assert.False(Scene.Ui("UI/XinChun").gameObject.activeSelf);
        shell.Run("wait 0.1");
        Assert.True(Scene.Ui("UI/XinChun").gameObject.activeSelf);
        // The XinChun panel appears at 3 s showing 1.00kg, reads 276.00kg at 16.9 s, and the
        // housing is armed only 0.1 s later, at 17 s.
        Assert.Equal("1.00kg", Scene.Text("XinChunText"));
        shell.Run("wait 13.9");
        Assert.Equal("276.00kg", Scene.Text("XinChunText"));
        Assert.False(Armed("sl20 1"));
        shell.Run("wait 0.1");
        Assert.True(Armed("sl20 1"));
        Assert.False(Scene.Shown("tx14-4 (1)"));

        shell.Run("tap sl20 1");
        shell.Run("wait 2");
        // Closing brings the housing back to y 1.413916 and angle 0. sl20 2 is armed 0.5 s after
        // the close finishes, not at once.
        Assert.Equal(1.413916f, housing.localPosition.y);
        Assert.Equal(0f, housing.localEulerAngles.y);
        Assert.False(Armed("sl20 2"));
        shell.Run("wait 0.5");
        Assert.True(Armed("sl20 2"));
    }

    [Fact]
    public void HousingsTwoAndThreeAndTheMainValveRunToTheSwitches()
    {
        var shell = OpenAndCloseHousingOne();

        shell.Run("tap sl20 2");
        shell.Run("wait 2");
        // sl20 2 rises to 0.855, swaps tx3 for tx4 and tx14-1, and after 10 s in total LiuSuan
        // reads 1.10kg. Closing lowers it to 0.7069578 and arms sl20 3.
        Assert.Equal(0.855f, Y("sl20 2"));
        Assert.True(Scene.Shown("tx4") && Scene.Shown("tx14-1") && !Scene.Shown("tx3"));
        shell.Run("wait 8");
        Assert.Equal("1.10kg", Scene.Text("LiuSuanText"));
        shell.Run("tap sl20 2");
        shell.Run("wait 2.5");
        Assert.Equal(0.7069578f, Y("sl20 2"));
        Assert.True(Armed("sl20 3"));

        shell.Run("tap sl20 3");
        shell.Run("wait 3.7");
        // sl20 3's labels appear between 3.7 s and 3.8 s after the tap, later than the other
        // housings' labels. WenDu reads 135.00℃ at 24.5 s, by which time tx14-3 is hidden.
        Assert.False(Scene.Shown("tx8"));
        shell.Run("wait 0.1");
        Assert.True(Scene.Shown("tx8") && Scene.Shown("tx14-3") && Scene.Shown("tx7"));
        Assert.True(Scene.Ui("UI/WenDu").gameObject.activeSelf);
        shell.Run("wait 20.7");
        Assert.Equal("135.00℃", Scene.Text("WenDuText"));
        Assert.False(Scene.Shown("tx14-3"));
        shell.Run("tap sl20 3");
        shell.Run("wait 3.5");
        Assert.Equal(1.413916f, Y("sl20 3"));
        Assert.True(Scene.Shown("tx7-1"));
        Assert.False(Scene.Shown("tx7") || Scene.Shown("tx8"));
        Assert.True(Armed("sl20"));

        shell.Run("tap sl20");
        shell.Run("wait 2");
        // sl20 rises to 1.66 and BenGan reads 120.00kg at 15 s. After the closing tap, the
        // switches stay hidden at 2.4 s and appear at 2.5 s, when the housing is back at 1.413916.
        Assert.Equal(1.66f, Y("sl20"));
        Assert.True(Scene.Shown("tx10") && Scene.Shown("tx14-4") && Scene.Shown("tx11") && !Scene.Shown("tx9"));
        shell.Run("wait 13");
        Assert.Equal("120.00kg", Scene.Text("BenGanText"));
        shell.Run("tap sl20");
        shell.Run("wait 2.4");
        Assert.False(Scene.Ui("UI/Open").gameObject.activeSelf);
        shell.Run("wait 0.1");
        Assert.Equal(1.413916f, Y("sl20"));
        Assert.True(Scene.Ui("UI/Open").gameObject.activeSelf);
        Assert.True(Scene.Ui("UI/JiangShi").gameObject.activeSelf);
    }

    [Fact]
    public void StartRunTurnsOneMixerPairAtATimeAndFalseStopsIt()
    {
        var shell = Scene.Start();
        var sceneComponent = ListenerFrameComponent.Instance.normalRunSceneComponent;

        // StartRun(1, true) shows station one's models and labels and starts JXF_jbj1-1 at -2
        // degrees, reaching -62 after 0.5 s (120 degrees per second).
        sceneComponent.StartRun(1, true);
        Assert.True(Scene.Shown("JXF_jbj1") && Scene.Shown("JXF_jbj1-1") && Scene.Shown("tx12") && Scene.Shown("tx12-1"));
        Assert.Equal(-2f, Scene.Angle("JXF_jbj1-1"));
        shell.Run("wait 0.5");
        Assert.Equal(-62f, Scene.Angle("JXF_jbj1-1"));

        // Starting station 2 hides JXF_jbj1 and stops JXF_jbj1-1 at -62, so only one pair turns at
        // a time.
        sceneComponent.StartRun(2, true);
        Assert.False(Scene.Shown("JXF_jbj1"));
        Assert.True(Scene.Shown("jxf_jsjb") && Scene.Shown("tx13-1") && Scene.Shown("tx13-1-1"));
        shell.Run("wait 0.5");
        Assert.Equal(-62f, Scene.Angle("JXF_jbj1-1"));
        Assert.Equal(-62f, Scene.Angle("jxf_jsjb"));

        // StartRun(2, false) stops jxf_jsjb where it stands and hides the labels of both stations.
        sceneComponent.StartRun(2, false);
        shell.Run("wait 0.5");
        Assert.Equal(-62f, Scene.Angle("jxf_jsjb"));
        Assert.False(Scene.Shown("tx12") || Scene.Shown("tx13-1"));
    }

    [Fact]
    public void ReturnResetsTheWalkThroughAndReopeningStartsAfresh()
    {
        var shell = Scene.Start();
        // Builds a mid-run state before Return: housing one partly open, a station chosen, Open
        // pressed and Entity hidden.
        shell.Run("tap sl20 1");
        shell.Run("wait 4");
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);
        shell.Run("press UI/KuangShi");
        shell.Run("press UI/Open");
        shell.Run("wait 0.5");
        shell.Run("hide Entity");
        shell.Run("press Return");
        shell.Run("wait 0.25");

        // Return sets every mixer to angle 0, hides the switches and the XinChun panel, and puts
        // sl20 1 back at y 1.413916. The shown and hidden models are not the same set as after
        // OnInit, for example JXF_under 1 is shown here. Canvas child 10 returns to the local
        // origin.
        Assert.All(ReactorScene.Mixers, mixer => Assert.Equal(0f, Scene.Angle(mixer)));
        Assert.False(Scene.Ui("UI/Open").gameObject.activeSelf);
        Assert.True(Scene.Shown("JXF_under 1") && Scene.Shown("tx0") && Scene.Shown("JXF_jbj1"));
        Assert.False(Scene.Shown("jxf_tianj") || Scene.Shown("tx1") || Scene.Shown("jxf_jsjb") || Scene.Shown("tx12"));
        Assert.Equal(1.413916f, Y("sl20 1"));
        Assert.False(Scene.Ui("UI/XinChun").gameObject.activeSelf);
        Scene.Near(Vector3.zero, GameObject.Find("Canvas").transform.GetChild(10).localPosition);
        shell.Run("show Entity");
        // After Return, clicking sl20 1 does nothing even 15 s later: the walk-through stays
        // disarmed until the window is opened again.
        Scene.Find("sl20 1").GetComponent<Interactable>().OnClick.Invoke();
        shell.Run("wait 15");
        Assert.False(Scene.Ui("UI/XinChun").gameObject.activeSelf);
        Assert.False(Armed("sl20 1"));
        Assert.Equal(1.413916f, Y("sl20 1"));

        // Reopening brings back the four starting labels, and a tap raises sl20 1 to 1.747 again,
        // so the walk-through starts over.
        shell.Run("open NormalRun");
        Assert.Equal(new[] { "tx0", "tx3", "tx6", "tx9" }, ReactorScene.Labels.Where(Scene.Shown));
        shell.Run("tap sl20 1");
        shell.Run("wait 2");
        Assert.Equal(1.747f, Y("sl20 1"));
    }
}
