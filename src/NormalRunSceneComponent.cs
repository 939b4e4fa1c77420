/*
 * Runs a step-by-step walkthrough in which three housings and then a main unit are opened and
 * closed by click or touch, in a fixed order. Each opening plays a spin-and-lift tween, swaps
 * which entities are shown, and counts one gauge up through ValueAdd. Each handler first disables
 * its own part's collider, outline and bounding box and unhooks itself. It then queues named tasks
 * that later re-arm the same part with its closing handler. Each closing handler queues the arming
 * of the next part, and the last one shows the switch on normalRun. StartRun spins one of three
 * part pairs in a loop held in coroutine2, while coroutine holds the most recently started gauge
 * count; OnEnd stops both, deletes every named task and returns each part to rest, leaving nothing
 * armed until OnInit calls Onsl201Enable again.
 */
using System.Collections;
using DG.Tweening;
using VallezaFramework;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 正常运行场景组件
/// </summary>
public class NormalRunSceneComponent:SceneComponent
{
    /// <summary>
    /// The four parts moved by DOTween; StartComponent must have filled them before any handler or
    /// OnEnd runs, or the tween and position calls meet null.
    /// </summary>
    private Transform sl201;
    private Transform sl202;
    private Transform sl203;
    private Transform sl20;
    
    /// <summary>
    /// 场景加载好后，进行引用的获取
    /// </summary>
    public override void StartComponent()
    {
        // The same name strings are used again in every handler for per-call GetEntity lookups of
        // the collider, outline, bounding box and Interactable, so renaming a part means changing
        // every one of those strings.
        sl201 = GetEntity<Transform>("sl20 1");
        sl202 = GetEntity<Transform>("sl20 2");
        sl203 = GetEntity<Transform>("sl20 3");
        sl20 = GetEntity<Transform>("sl20");
    }

    /// <summary>
    /// 初始展示
    /// </summary>
    [AddListenerEvent]
    public async void OnInit()
    {
        //选择操作前隐藏的模型及动画
        EntityFrameComponent.Instance.DisplayEntity("Init",false,new string[] { "JXF_under 1", "JXF_under_inside_nd" });
        //选择操作前就显示的模型及动画
        EntityFrameComponent.Instance.DisplayEntity("Init",true,new string[] { "jxf_tianj", "light_grp", "fyf_effect", "JXF_under_TM","jxf_byjb" });
        // Shown without a group name, unlike the calls above, so these are not among the names
        // OnEnd passes to EntityReleaseProcess.
        EntityFrameComponent.Instance.DisplayEntity(true, new string[] { "tx0", "tx3", "tx6", "tx9"});
        // The rest of the tx set starts hidden and is shown step by step: for example, tx1 and tx2
        // appear when housing 1 opens, and tx14-4 (1) is hidden again when it is re-armed.
        EntityFrameComponent.Instance.DisplayEntity(false, new string[] { "tx1", "tx2", "tx4", "tx5", "tx7", "tx8", "tx10", "tx11", "tx12", "tx13-1", "tx13-2", "tx14-1", "tx14-2", "tx14-3", "tx14-4", "tx14-4 (1)"});
        //将机壳1调至可交互状态
        Onsl201Enable();
    }

    //给机壳1添加点击事件
    private void Onsl201Enable()
    {

        // The collider, outline and bounding box are switched as a set here and in every handler,
        // so a part is clickable and highlighted only while a handler is waiting on it.
        GetEntity<BoxCollider>("sl20 1").enabled = true;
        GetEntity<MeshOutline>("sl20 1").enabled = true;
        GetEntity<BoundingBox>("sl20 1").enabled = true;

        // The same handler goes on both OnClick and the first event receiver's OnTouchStart, so a
        // click or a touch starts the step. The cast requires that receiver to be an
        // InteractableOnTouchReceiver; otherwise it throws InvalidCastException.
        GetEntity<Interactable>("sl20 1").OnClick.AddListener(Onsl201Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 1").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl201Click1);
    }

    //单击机壳1打开
    private void Onsl201Click1()
    {
        // Disabled first so the housing cannot be triggered again while its tween and queued tasks
        // are running.
        GetEntity<BoxCollider>("sl20 1").enabled = false;
        GetEntity<MeshOutline>("sl20 1").enabled = false;
        GetEntity<BoundingBox>("sl20 1").enabled = false;

        // Both hooks must come off; a leftover one would rerun the opening step alongside the
        // closing handler added by the later task.
        GetEntity<Interactable>("sl20 1").OnClick.RemoveListener(Onsl201Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 1").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl201Click1);

        // LocalAxisAdd adds two full turns over 2 seconds, so the housing ends at the orientation
        // it started from while rising to local Y 1.747. The closing tween subtracts the same 720
        // degrees.
        sl201.DOLocalRotate(new Vector3(0, 720, 0), 2, RotateMode.LocalAxisAdd);
        sl201.DOLocalMoveY(1.747f, 2);

        // Queued with a time of 2, matching the tween length, so the entity swap lands as the
        // housing reaches the top. The name is what OnEnd passes to DeleteTask.
        AddTask("Onsl201Click1",2, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl201Click", false,new string[] { "tx0" });
            EntityFrameComponent.Instance.DisplayEntity("Onsl201Click", true,new string[] { "tx1","tx14-4 (1)","tx2" });
        });
        // The gauge starts at 3 and, by ValueAdd's timing, runs 276 steps of 13.5 / 276 ≈ 0.049 s,
        // ending near 16.5, just before the re-arm at 17.
        AddTask("Onsl201Click2",3f, 1, null, null, delegate { StartXinChunValue(); });
        AddTask("Onsl201Click3", 17f, 1, null, null, delegate
        {
            // Re-arms the same housing, now with the closing handler; Onsl201Click1 was removed
            // above, so a click or touch from here on runs only Onsl201Click2.
            GetEntity<BoxCollider>("sl20 1").enabled = true;
            GetEntity<MeshOutline>("sl20 1").enabled = true;
            GetEntity<BoundingBox>("sl20 1").enabled = true;
            GetEntity<Interactable>("sl20 1").OnClick.AddListener(Onsl201Click2);
            ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 1").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl201Click2);
            EntityFrameComponent.Instance.DisplayEntity(false, "tx14-4 (1)");
        });
    }

    //合上机壳1
    private void Onsl201Click2()
    {
        GetEntity<BoxCollider>("sl20 1").enabled = false;
        GetEntity<MeshOutline>("sl20 1").enabled = false;
        GetEntity<BoundingBox>("sl20 1").enabled = false;

        GetEntity<Interactable>("sl20 1").OnClick.RemoveListener(Onsl201Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 1").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl201Click2);


        // Reverses the opening spin, and Y 1.413916 is the same rest height that OnEnd writes
        // back.
        sl201.DOLocalRotate(new Vector3(0, -720, 0), 2, RotateMode.LocalAxisAdd);
        sl201.DOLocalMoveY(1.413916f, 2);

        // Housing 2 is armed 0.5 after the 2-second closing tween ends, so it only becomes
        // clickable once housing 1 has stopped moving.
        AddTask("Onsl201Click4",2.5f, 1, null, null, delegate
        {
            Onsl202Enable();
        });

    }

    //将机壳2调至可交互状态
    private void Onsl202Enable()
    {

        // Same arming pattern as housing 1; the task queued by Onsl201Click2 is the only caller.
        GetEntity<BoxCollider>("sl20 2").enabled = true;
        GetEntity<MeshOutline>("sl20 2").enabled = true;
        GetEntity<BoundingBox>("sl20 2").enabled = true;


        GetEntity<Interactable>("sl20 2").OnClick.AddListener(Onsl202Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 2").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl202Click1);

    }

    //单击机壳2打开
    private void Onsl202Click1()
    {
        GetEntity<BoxCollider>("sl20 2").enabled = false;
        GetEntity<MeshOutline>("sl20 2").enabled = false;
        GetEntity<BoundingBox>("sl20 2").enabled = false;

        GetEntity<Interactable>("sl20 2").OnClick.RemoveListener(Onsl202Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 2").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl202Click1);


        // Housing 2 lifts to 0.855 and rests at 0.7069578, lower than the other three parts, which
        // share a rest height of 1.413916.
        sl202.DOLocalRotate(new Vector3(0, 720, 0), 2, RotateMode.LocalAxisAdd);
        sl202.DOLocalMoveY(0.855f, 2);

        // Hides tx3, and tx2 from the housing 1 step, then shows tx4, tx14-1 and tx5.
        AddTask("Onsl202Click1",2f, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl202Click", false,new string[] { "tx3", "tx2" });
            EntityFrameComponent.Instance.DisplayEntity("Onsl202Click", true,new string[] { "tx4", "tx14-1","tx5" });
        });

        //初始化值传输仪表盘
        AddTask("Onsl202Click2", 3f, 1, null, null, delegate { StartLiuSuanValue(); });
        
        // The gauge started at 3 counts 0 to 1.1 in steps of 0.1, waiting 5 / 1.1 × 0.1 ≈ 0.45 s
        // between steps, so it finishes near 8, before this re-arm at 10.
        AddTask("Onsl202Click3", 10, 1, null, null, delegate
        {
            GetEntity<BoxCollider>("sl20 2").enabled = true;
            GetEntity<MeshOutline>("sl20 2").enabled = true;
            GetEntity<BoundingBox>("sl20 2").enabled = true;
            GetEntity<Interactable>("sl20 2").OnClick.AddListener(Onsl202Click2);
            ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 2").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl202Click2);
            EntityFrameComponent.Instance.DisplayEntity(false, "tx14-1");
        });
    }

    //合上机壳2
    private void Onsl202Click2()
    {
        GetEntity<BoxCollider>("sl20 2").enabled = false;
        GetEntity<MeshOutline>("sl20 2").enabled = false;
        GetEntity<BoundingBox>("sl20 2").enabled = false;

        GetEntity<Interactable>("sl20 2").OnClick.RemoveListener(Onsl202Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 2").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl202Click2);



        sl202.DOLocalRotate(new Vector3(0, -720, 0), 2, RotateMode.LocalAxisAdd);
        // Housing 2's own rest height, which OnEnd also restores.
        sl202.DOLocalMoveY(0.7069578f, 2);

        // Hands over to housing 3 once the 2-second closing tween has had 2.5 to finish.
        AddTask("Onsl202Click4", 2.5f, 1, null, null, delegate
        {
            Onsl203Enable();
        });
    }

    //将机壳3调至可交互状态
    private void Onsl203Enable()
    {

        GetEntity<BoxCollider>("sl20 3").enabled = true;
        GetEntity<MeshOutline>("sl20 3").enabled = true;
        GetEntity<BoundingBox>("sl20 3").enabled = true;


        GetEntity<Interactable>("sl20 3").OnClick.AddListener(Onsl203Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 3").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl203Click1);
    }

    //单击机壳3打开

    private void Onsl203Click1()
    {
        GetEntity<BoxCollider>("sl20 3").enabled = false;
        GetEntity<MeshOutline>("sl20 3").enabled = false;
        GetEntity<BoundingBox>("sl20 3").enabled = false;

        GetEntity<Interactable>("sl20 3").OnClick.RemoveListener(Onsl203Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 3").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl203Click1);


        // Housing 3 lifts to 1.71, and its gauge task below starts at 3.8 rather than 3.
        sl203.DOLocalRotate(new Vector3(0, 720, 0), 2, RotateMode.LocalAxisAdd);
        sl203.DOLocalMoveY(1.71f, 2);

        // This step only shows entities; the other parts' first tasks also hide some.
        AddTask("Onsl203Click1",2f, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl203Click", true,new string[] { "tx7", "tx14-2" });
        });

        //加载温度值传输到仪表盘
        AddTask("Onsl203Click2", 3.8f, 1, null, null, delegate { StartWenDuValue(); });
        // The temperature gauge counts 25 to 135 in 110 steps of 20 / 110 ≈ 0.18 s from 3.8,
        // ending near 23.8, so this re-arm at 24.5 follows it. tx14-3 is hidden here after
        // StartWenDuValue showed it.
        AddTask("Onsl203Click3", 24.5f, 1, null, null, delegate
        {
            GetEntity<BoxCollider>("sl20 3").enabled = true;
            GetEntity<MeshOutline>("sl20 3").enabled = true;
            GetEntity<BoundingBox>("sl20 3").enabled = true;
            GetEntity<Interactable>("sl20 3").OnClick.AddListener(Onsl203Click2);
            ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 3").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl203Click2);
            EntityFrameComponent.Instance.DisplayEntity(false, new string[] { "tx14-2", "tx14-3"});
        });
    }

    //合上机壳3
    private void Onsl203Click2()
    {
        GetEntity<BoxCollider>("sl20 3").enabled = false;
        GetEntity<MeshOutline>("sl20 3").enabled = false;
        GetEntity<BoundingBox>("sl20 3").enabled = false;

        GetEntity<Interactable>("sl20 3").OnClick.RemoveListener(Onsl203Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 3").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl203Click2);


        sl203.DOLocalRotate(new Vector3(0, -720, 0), 2, RotateMode.LocalAxisAdd);
        sl203.DOLocalMoveY(1.413916f, 2);

        // The three tasks at 1.5, 2 and 3.5 show tx7-1, then hide tx7, then hide tx8 and arm the
        // main unit.
        AddTask("Onsl203Click4", 1.5f, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl203Click", true,new string[] { "tx7-1" });
        });

        AddTask("Onsl203Click5", 2f, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl203Click", false,new string[] { "tx7" });
        });

        AddTask("Onsl203Click6", 3.5f, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl203Click", false,new string[] { "tx8" });
            // The main unit becomes clickable only here, after all three housings have been opened
            // and closed.
            Onsl20Enable();
        });
    }

    //将主阀门机构打开调至可交互状态
    private void Onsl20Enable()
    {
        GetEntity<BoxCollider>("sl20").enabled = true;
        GetEntity<MeshOutline>("sl20").enabled = true;
        GetEntity<BoundingBox>("sl20").enabled = true;


        GetEntity<Interactable>("sl20").OnClick.AddListener(Onsl20Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl20Click1);
    }

    //单击打开主阀门机构
    private void Onsl20Click1()
    {
        GetEntity<BoxCollider>("sl20").enabled = false;
        GetEntity<MeshOutline>("sl20").enabled = false;
        GetEntity<BoundingBox>("sl20").enabled = false;

        GetEntity<Interactable>("sl20").OnClick.RemoveListener(Onsl20Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl20Click1);


        // Same two-turn spin as the housings, lifting the main unit to 1.66.
        sl20.DOLocalRotate(new Vector3(0, 720, 0), 2, RotateMode.LocalAxisAdd);
        sl20.DOLocalMoveY(1.66f, 2);

        // Hides tx9 and tx5 and shows tx10, tx14-4 and tx11.
        AddTask("Onsl20Click1",2f, 1, null, null, delegate
        {
            EntityFrameComponent.Instance.DisplayEntity("Onsl20Click", false,new string[] { "tx9", "tx5" });
            EntityFrameComponent.Instance.DisplayEntity("Onsl20Click", true,new string[] { "tx10", "tx14-4", "tx11" });
        });
        //初始值传输
        AddTask("Onsl20Click2", 3f, 1, null, null, delegate { StartBenGanValue(); });
        // The gauge counts 0 to 120 in 120 steps of 10 / 120 ≈ 0.083 s from 3, ending near 13,
        // before this re-arm at 15.
        AddTask("Onsl20Click3", 15f, 1, null, null, delegate
        {
            GetEntity<BoxCollider>("sl20").enabled = true;
            GetEntity<MeshOutline>("sl20").enabled = true;
            GetEntity<BoundingBox>("sl20").enabled = true;
            GetEntity<Interactable>("sl20").OnClick.AddListener(Onsl20Click2);
            ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20").InteractableEvents[0].Receiver).OnTouchStart.AddListener(Onsl20Click2);
            EntityFrameComponent.Instance.DisplayEntity(false, "tx14-4");
        });
    }

    //合上主阀门机构
    private void Onsl20Click2()
    {
        GetEntity<BoxCollider>("sl20").enabled = false;
        GetEntity<MeshOutline>("sl20").enabled = false;
        GetEntity<BoundingBox>("sl20").enabled = false;

        GetEntity<Interactable>("sl20").OnClick.RemoveListener(Onsl20Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl20Click2);


        sl20.DOLocalRotate(new Vector3(0, -720, 0), 2, RotateMode.LocalAxisAdd);
        sl20.DOLocalMoveY(1.413916f, 2);

        // The last step of the walkthrough; OnEnd hides the switch again with ShowSwitch(false).
        AddTask("Onsl20Click4", 2.5f, 1, null, null, delegate
        {
            ListenerFrameComponent.Instance.normalRun.ShowSwitch(true);
        });
    }

    //协程订阅器
    private Coroutine coroutine;

    /// <summary>
    /// Index 1, 2 or 3 picks the JXF_jbj1, jxf_jsjb or jxf_lsjb pair to spin. Any other index hides
    /// all three pairs and starts nothing. isStart false stops the spin and hides the tx12 and tx13
    /// entities, but leaves the pairs visible at their current angle.
    /// </summary>
    [AddListenerEvent]
    private void StartRun(int index,bool isStart)
    {
        // Stopping the previous loop first keeps at most one SlowlyRotate writing angles at a
        // time.
        if (coroutine2 != null)
        {
            StopCoroutine(coroutine2);
        }

        // Cleared on every call, stops included, so only the entities named in the chosen branch
        // stay visible.
        EntityFrameComponent.Instance.DisplayEntity(false, new string[] { "tx12", "tx12-1", "tx13-1", "tx13-1-1", "tx13-2", "tx13-2-1" });
        if (!isStart)
        {
            return;
        }
        // All three pairs are hidden before one is shown, so switching index never leaves two
        // spinning pairs on screen.
        EntityFrameComponent.Instance.DisplayEntity(false, new string[] { "JXF_jbj1", "JXF_jbj1-1" });
        EntityFrameComponent.Instance.DisplayEntity(false, new string[] { "jxf_jsjb", "jxf_jsjb-1" });
        EntityFrameComponent.Instance.DisplayEntity(false, new string[] { "jxf_lsjb", "jxf_lsjb-1" });
        if (index == 1)
        {
            EntityFrameComponent.Instance.DisplayEntity("StartRun", true,new string[] { "JXF_jbj1", "JXF_jbj1-1", "tx12", "tx12-1" });
            coroutine2 = StartCoroutine(SlowlyRotate("JXF_jbj1", "JXF_jbj1-1",true));
        }
        else if (index == 2)
        {
            EntityFrameComponent.Instance.DisplayEntity("StartRun", true,new string[] { "jxf_jsjb", "jxf_jsjb-1", "tx12", "tx12-1", "tx13-1", "tx13-1-1" });
            coroutine2 = StartCoroutine(SlowlyRotate("jxf_jsjb", "jxf_jsjb-1",true));
        }
        else if (index == 3)
        {
            EntityFrameComponent.Instance.DisplayEntity("StartRun", true,new string[] { "jxf_lsjb", "jxf_lsjb-1", "tx12", "tx12-1", "tx13-2", "tx13-2-1" });
            coroutine2 = StartCoroutine(SlowlyRotate("jxf_lsjb","jxf_lsjb-1",true));
        }
    }

    public override void EndComponent()
    {

    }

    /// <summary>
    /// Handle of the spin loop; it is set only in StartRun and stopped before each new spin and in
    /// OnEnd.
    /// </summary>
    private Coroutine coroutine2;
    private IEnumerator SlowlyRotate(string path1,string path2,bool isStart)
    {
        // Unity runs this body up to its first yield inside StartCoroutine, before the handle is
        // stored, so coroutine2 here is the loop that was running before.
        if (coroutine2!=null)
        {
            StopCoroutine(coroutine2);
        }
        if (!isStart)
        {
            yield break;
        }
        // Runs until stopped, turning both transforms by -2 degrees about local Y each pass.
        // WaitForSeconds(0.01f) resumes no sooner than the next frame, so speed follows frame
        // rate: at 60 frames a second that is about 120 degrees a second.
        while (true)
        {
            GetEntity<Transform>(path1).localEulerAngles += new Vector3(0,-2,0);
            GetEntity<Transform>(path2).localEulerAngles += new Vector3(0,-2,0);
            yield return new WaitForSeconds(0.01f);

        }
    }

    /// <summary>
    /// Reports a value rising from startValue to endValue over roughly time seconds, adding step
    /// and calling action each pass.
    /// </summary>
    private IEnumerator ValueAdd(UnityAction<float> action, float startValue, float endValue,float time, float step=1)
    {
        var value = startValue;
        while (value < endValue)
        {
            value += step;
            action(value);
            // Waits time divided by the step count, e.g. 13.5 / 276 × 1. The division is reached
            // only inside the loop, so equal start and end values never divide by zero.
            yield return new WaitForSeconds(time / (endValue-startValue)*step);
        }

        // When step does not divide the range, e.g. 0 to 10 in steps of 3, the loop has already
        // reported 12, and this reports 10. When it does divide, endValue is reported twice. If
        // startValue is already at or above endValue, only endValue is reported.
        if (value >= endValue)
        {
            value = endValue;
        }
        action(value);

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// The order matters: loops are stopped before angles are zeroed, and tweens are killed before
    /// positions are written.
    /// </summary>
    [AddListenerEvent]
    private void OnEnd() //场景结束
    {
        // GameObject.Find only finds an active object named Canvas; if none is found, the next
        // line throws, as does GetChild(10) when Canvas has fewer than eleven children.
        GameObject canvasGameObj = GameObject.Find("Canvas");
        canvasGameObj.transform.GetChild(10).localPosition = Vector3.zero;
        ListenerFrameComponent.Instance.normalRun.ShowSwitch(false);
        if (coroutine2 != null)
        {
            StopCoroutine(coroutine2);
        }
        // A gauge still counting is stopped too, so it cannot show its readout again.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // Zeroed after the spin loop is stopped above, so the next StartRun begins every pair from
        // the same pose.
        GetEntity<Transform>("JXF_jbj1").localEulerAngles=Vector3.zero;
        GetEntity<Transform>("JXF_jbj1-1").localEulerAngles=Vector3.zero;
        GetEntity<Transform>("jxf_jsjb").localEulerAngles=Vector3.zero;
        GetEntity<Transform>("jxf_jsjb-1").localEulerAngles=Vector3.zero;
        GetEntity<Transform>("jxf_lsjb").localEulerAngles=Vector3.zero;
        GetEntity<Transform>("jxf_lsjb-1").localEulerAngles=Vector3.zero;
        

        //清空Entity字典
        EntityFrameComponent.Instance.EntityReleaseProcess("Init");
        // These names match the group argument of every grouped DisplayEntity call in this class.
        EntityFrameComponent.Instance.EntityReleaseProcess("Onsl201Click");
        EntityFrameComponent.Instance.EntityReleaseProcess("Onsl202Click");
        EntityFrameComponent.Instance.EntityReleaseProcess("Onsl203Click");
        EntityFrameComponent.Instance.EntityReleaseProcess("Onsl20Click");
        EntityFrameComponent.Instance.EntityReleaseProcess("StartRun");

        //销毁延迟器
        DeleteTask("Onsl201Click1");
        // This list must hold every AddTask name used above; a new task name needs a matching
        // DeleteTask here.
        DeleteTask("Onsl201Click2");
        DeleteTask("Onsl201Click3");
        DeleteTask("Onsl201Click4");
        DeleteTask("Onsl202Click1");
        DeleteTask("Onsl202Click2");
        DeleteTask("Onsl202Click3");
        DeleteTask("Onsl202Click4");
        DeleteTask("Onsl203Click1");
        DeleteTask("Onsl203Click2");
        DeleteTask("Onsl203Click3");
        DeleteTask("Onsl203Click4");
        DeleteTask("Onsl203Click5");
        DeleteTask("Onsl203Click6");
        DeleteTask("Onsl20Click1");
        DeleteTask("Onsl20Click2");
        DeleteTask("Onsl20Click3");
        DeleteTask("Onsl20Click4");

        //还原sl201和sl202和sl203和sl20
        // A housing still turning is first brought to its tween's end, so no tween moves it after
        // the reset.
        sl201.DOKill(true);
        // Shared rest position of sl201, sl203 and sl20. Its Y equals the end of the closing
        // tween, and a 720-degree turn leaves orientation unchanged, so only position is set.
        sl201.localPosition = new Vector3(2.20459E-05f, 1.413916f, -0.5434204f);
        // Zeroed after the gauge count is stopped above, so the readout starts from zero next run.
        ListenerFrameComponent.Instance.normalRun.SetXinChunValue(0);
        GetEntity<BoxCollider>("sl20 1").enabled = false;
        GetEntity<MeshOutline>("sl20 1").enabled = false;
        GetEntity<BoundingBox>("sl20 1").enabled = false;

        // Both the opening and closing handlers are removed because OnEnd can arrive at any step;
        // removing a listener that is not attached does nothing.
        GetEntity<Interactable>("sl20 1").OnClick.RemoveListener(Onsl201Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 1").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl201Click1);
        GetEntity<Interactable>("sl20 1").OnClick.RemoveListener(Onsl201Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 1").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl201Click2);

        sl202.DOKill(true);
        // Housing 2's own rest position, with the same Y as its closing tween.
        sl202.localPosition = new Vector3(1.102295E-05f, 0.7069578f, -0.2717102f);
        ListenerFrameComponent.Instance.normalRun.SetLiuSuanValue(0);
        GetEntity<BoxCollider>("sl20 2").enabled = false;
        GetEntity<MeshOutline>("sl20 2").enabled = false;
        GetEntity<BoundingBox>("sl20 2").enabled = false;

        GetEntity<Interactable>("sl20 2").OnClick.RemoveListener(Onsl202Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 2").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl202Click1);
        GetEntity<Interactable>("sl20 2").OnClick.RemoveListener(Onsl202Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 2").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl202Click2);

        sl203.DOKill(true);
        // Same rest position as sl201.
        sl203.localPosition = new Vector3(2.20459E-05f, 1.413916f, -0.5434204f);
        ListenerFrameComponent.Instance.normalRun.SetWenDuValue(0);
        GetEntity<BoxCollider>("sl20 3").enabled = false;
        GetEntity<MeshOutline>("sl20 3").enabled = false;
        GetEntity<BoundingBox>("sl20 3").enabled = false;

        GetEntity<Interactable>("sl20 3").OnClick.RemoveListener(Onsl203Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 3").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl203Click1);
        GetEntity<Interactable>("sl20 3").OnClick.RemoveListener(Onsl203Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20 3").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl203Click2);

        sl20.DOKill(true);
        // Same rest position as sl201 and sl203.
        sl20.localPosition = new Vector3(2.20459E-05f, 1.413916f, -0.5434204f);
        ListenerFrameComponent.Instance.normalRun.SetBenGanValue(0);
        GetEntity<BoxCollider>("sl20").enabled = false;
        GetEntity<MeshOutline>("sl20").enabled = false;
        GetEntity<BoundingBox>("sl20").enabled = false;

        GetEntity<Interactable>("sl20").OnClick.RemoveListener(Onsl20Click1);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl20Click1);
        GetEntity<Interactable>("sl20").OnClick.RemoveListener(Onsl20Click2);
        ((InteractableOnTouchReceiver)GetEntity<Interactable>("sl20").InteractableEvents[0].Receiver).OnTouchStart.RemoveListener(Onsl20Click2);

        //还原模型及动画
        DisplayEntity(true, "JXF_jbj1");
    }

    private void StartXinChunValue()
    {
        // The new handle replaces any earlier one in coroutine, the field OnEnd stops.
        coroutine = StartCoroutine(ValueAdd(value => { ListenerFrameComponent.Instance.normalRun.SetXinChunValue(value); }, 0, 276,13.5f));
    }

    private void StartLiuSuanValue()
    {
        // Float addition of 0.1 may land slightly off 1.1 on the last in-loop step; ValueAdd's
        // clamp then reports exactly 1.1.
        coroutine = StartCoroutine(ValueAdd(value => { ListenerFrameComponent.Instance.normalRun.SetLiuSuanValue(value); }, 0, 1.1f, 5,0.1f));
    }

    private void StartWenDuValue()
    {

        // Starts at 25, so the first value reported is 26, yet OnEnd still resets this gauge to 0.
        coroutine = StartCoroutine(ValueAdd(value => { ListenerFrameComponent.Instance.normalRun.SetWenDuValue(value); },25,135,20));
        // tx8 and tx14-3 appear when the count begins, 3.8 after housing 3 opened. Onsl203Click3
        // hides tx14-3 and the last closing task hides tx8.
        EntityFrameComponent.Instance.DisplayEntity("Onsl203Click", true, new string[] { "tx8", "tx14-3"});
    }

    private void StartBenGanValue()
    {
        // Counts 0 to 120 in whole steps over 10, about 0.083 s per step.
        coroutine = StartCoroutine(ValueAdd(value => { ListenerFrameComponent.Instance.normalRun.SetBenGanValue(value); }, 0, 120, 10));

    }
}
