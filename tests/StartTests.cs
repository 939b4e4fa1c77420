/*
 * Checks the state right after Scene.Start and the shell's replies to bad input. The NormalRun
 * window opens with its switches hidden and its UI placed at JXF_nbjg, and only housing sl20 1 is
 * tappable.
 */
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void OpeningNormalRunHidesTheSwitchesPlacesTheUiAndArmsHousingOne()
    {
        var shell = Scene.Start();

        foreach (var path in new[] { "UI/Open", "UI/OpenImg", "UI/Close", "UI/CloseImg", "UI/JiangShi", "UI/KuangShi", "UI/ZhouShi" })
        {
            Assert.False(Scene.Ui(path).gameObject.activeSelf, path);
        }
        // The UI root sits at JXF_nbjg's world position, compared to 3 decimals on each axis.
        Scene.Near(Scene.Find("JXF_nbjg").transform.position, Scene.Ui("UI").position);
        var housing = Scene.Find("sl20 1");
        Assert.True(housing.GetComponent<BoxCollider>().enabled);
        Assert.True(housing.GetComponent<MeshOutline>().enabled);
        Assert.True(housing.GetComponent<BoundingBox>().enabled);

        // Tapping the armed housing raises it to local y 1.747 within 2 s.
        shell.Run("tap sl20 1");
        shell.Run("wait 2");
        Assert.Equal(1.747f, housing.transform.localPosition.y);
    }

    [Fact]
    public void TheStartAnswersStateAWrongCommandUnreachableObjectsAndQuit()
    {
        var shell = Scene.Start();

        // Run returns true while the shell keeps going: a state query, an unknown command and taps
        // on hidden or unarmed targets each only write a message to Output. Of the commands run
        // here, only quit returns false.
        Assert.True(shell.Run("state"));
        Assert.True(shell.Run("fly"));
        Assert.True(shell.Run("tap sl20 2"));
        // UI/Open counts as out of reach because the switches are hidden at this point.
        Assert.True(shell.Run("press UI/Open"));
        Assert.True(shell.Run("tap nothing"));
        var output = Scene.Output.ToString();
        Assert.Contains("windows open: NormalRun", output);
        Assert.Contains("labels shown: tx0 tx3 tx6 tx9", output);
        Assert.Contains("unknown command: fly", output);
        Assert.Contains("out of reach: sl20 2", output);
        Assert.Contains("out of reach: UI/Open", output);
        Assert.Contains("no such Interactable: nothing", output);
        Assert.False(shell.Run("quit"));
    }
}
