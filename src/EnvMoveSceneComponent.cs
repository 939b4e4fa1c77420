/*
 * Lets the user adjust an environment object's position, rotation and scale on each axis with
 * eighteen plus/minus buttons, keeping the values in inKindEnvMoveData as numbers scaled by 10000.
 * StartComponent looks up the labels and buttons by name, wires each button's press and release
 * handlers, and registers the Move task. A press applies one step of factor at once and schedules
 * a named task whose action sets a held flag; Move then adds or subtracts factor for every held
 * flag. ChangeEnvPos turns the stored numbers into the Transform and UpdateUI copies them into the
 * labels. In InKind mode the data is read from and written to a JSON file in device storage, with
 * EndComponent doing the write.
 */
using VallezaFramework;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using System.IO;
using TMPro;
using UnityEngine;

/// <summary>
/// Derives from SceneComponent; StartComponent and EndComponent are the overrides that bracket its
/// work, and every handler below reads or writes the shared inKindEnvMoveData declared near the
/// end.
/// </summary>
public class EnvMoveSceneComponent : SceneComponent
{
    /// <summary>
    /// Transform of the entity named Entity, set at the end of InitView; ChangeEnvPos writes
    /// position, rotation and scale into it, so it must not be used before InitView runs.
    /// </summary>
    private Transform env;
    /// <summary>
    /// Stays at Vector3.zero until SetScanQrCodePos is called, so InKind positions applied before a
    /// scan are relative to the world origin.
    /// </summary>
    private Vector3 scanQrCodePos;

    #region 移动相关

    /// <summary>
    /// Held flags for the move buttons. Only the delayed per-button tasks set them to true, and
    /// only the matching release handler sets them back to false; Move reads them on each run.
    /// </summary>
    private bool moveXAddPressed;
    private bool moveYAddPressed;
    private bool moveZAddPressed;

    private bool moveXSubPressed;
    private bool moveYSubPressed;
    private bool moveZSubPressed;

    /// <summary>
    /// Labels for the three position values, filled by UpdateUI with the stored number divided by
    /// 10000.
    /// </summary>
    private TextMeshProUGUI moveXValue;
    private TextMeshProUGUI moveYValue;
    private TextMeshProUGUI moveZValue;

    /// <summary>
    /// Public, but InitView assigns every button field by entity name, so any value set from
    /// outside is replaced when StartComponent runs.
    /// </summary>
    public Interactable moveXValueAddInteractable;
    public PressableButtonHoloLens2 moveXValueAddPressableButtonHoloLens2;

    public Interactable moveYValueAddInteractable;
    public PressableButtonHoloLens2 moveYValueAddPressableButtonHoloLens2;

    public Interactable moveZValueAddInteractable;
    public PressableButtonHoloLens2 moveZValueAddPressableButtonHoloLens2;

    public Interactable moveXValueSubInteractable;
    public PressableButtonHoloLens2 moveXValueSubPressableButtonHoloLens2;

    public Interactable moveYValueSubInteractable;
    public PressableButtonHoloLens2 moveYValueSubPressableButtonHoloLens2;

    public Interactable moveZValueSubInteractable;
    public PressableButtonHoloLens2 moveZValueSubPressableButtonHoloLens2;

    #endregion

    #region 旋转相关

    /// <summary>
    /// Held flags for the rotation buttons, set and cleared the same way as the move flags and read
    /// by Move.
    /// </summary>
    private bool rotXAddPressed;
    private bool rotYAddPressed;
    private bool rotZAddPressed;

    private bool rotXSubPressed;
    private bool rotYSubPressed;
    private bool rotZSubPressed;

    /// <summary>
    /// Labels for the rotation values; UpdateUI shows the stored number divided by 10000.
    /// </summary>
    private TextMeshProUGUI rotXValue;
    private TextMeshProUGUI rotYValue;
    private TextMeshProUGUI rotZValue;

    public Interactable rotXValueAddInteractable;
    public PressableButtonHoloLens2 rotXValueAddPressableButtonHoloLens2;

    public Interactable rotYValueAddInteractable;
    public PressableButtonHoloLens2 rotYValueAddPressableButtonHoloLens2;

    public Interactable rotZValueAddInteractable;
    public PressableButtonHoloLens2 rotZValueAddPressableButtonHoloLens2;

    public Interactable rotXValueSubInteractable;
    public PressableButtonHoloLens2 rotXValueSubPressableButtonHoloLens2;

    public Interactable rotYValueSubInteractable;
    public PressableButtonHoloLens2 rotYValueSubPressableButtonHoloLens2;

    public Interactable rotZValueSubInteractable;
    public PressableButtonHoloLens2 rotZValueSubPressableButtonHoloLens2;

    #endregion

    #region 缩放相关

    /// <summary>
    /// Held flags for the scale buttons, set and cleared the same way as the move flags and read by
    /// Move.
    /// </summary>
    private bool scaleXAddPressed;
    private bool scaleYAddPressed;
    private bool scaleZAddPressed;

    private bool scaleXSubPressed;
    private bool scaleYSubPressed;
    private bool scaleZSubPressed;

    /// <summary>
    /// Labels for the scale values; with the default stored scale of 10000 they read 1.
    /// </summary>
    private TextMeshProUGUI scaleXValue;
    private TextMeshProUGUI scaleYValue;
    private TextMeshProUGUI scaleZValue;

    public Interactable scaleXValueAddInteractable;
    public PressableButtonHoloLens2 scaleXValueAddPressableButtonHoloLens2;

    public Interactable scaleYValueAddInteractable;
    public PressableButtonHoloLens2 scaleYValueAddPressableButtonHoloLens2;

    public Interactable scaleZValueAddInteractable;
    public PressableButtonHoloLens2 scaleZValueAddPressableButtonHoloLens2;

    public Interactable scaleXValueSubInteractable;
    public PressableButtonHoloLens2 scaleXValueSubPressableButtonHoloLens2;

    public Interactable scaleYValueSubInteractable;
    public PressableButtonHoloLens2 scaleYValueSubPressableButtonHoloLens2;

    public Interactable scaleZValueSubInteractable;
    public PressableButtonHoloLens2 scaleZValueSubPressableButtonHoloLens2;

    #endregion

    /// <summary>
    /// Looks up every label and button by entity name. StartComponent calls it before AddListener,
    /// because AddListener passes these fields to MRTKButtonListener and they are unset until this
    /// runs.
    /// </summary>
    [AddListenerEvent]
    private void InitView()
    {
        moveXValue = GetEntity<TextMeshProUGUI>("MoveXValue");
        moveYValue = GetEntity<TextMeshProUGUI>("MoveYValue");
        moveZValue = GetEntity<TextMeshProUGUI>("MoveZValue");

        // Each button name is fetched twice, once as Interactable and once as
        // PressableButtonHoloLens2, and both are handed together to MRTKButtonListener.
        moveXValueAddInteractable = GetEntity<Interactable>("MoveXValueAdd");
        moveXValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("MoveXValueAdd");
        moveYValueAddInteractable = GetEntity<Interactable>("MoveYValueAdd");
        moveYValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("MoveYValueAdd");
        moveZValueAddInteractable = GetEntity<Interactable>("MoveZValueAdd");
        moveZValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("MoveZValueAdd");

        moveXValueSubInteractable = GetEntity<Interactable>("MoveXValueSub");
        moveXValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("MoveXValueSub");
        moveYValueSubInteractable = GetEntity<Interactable>("MoveYValueSub");
        moveYValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("MoveYValueSub");
        moveZValueSubInteractable = GetEntity<Interactable>("MoveZValueSub");
        moveZValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("MoveZValueSub");

        rotXValue = GetEntity<TextMeshProUGUI>("RotXValue");
        rotYValue = GetEntity<TextMeshProUGUI>("RotYValue");
        rotZValue = GetEntity<TextMeshProUGUI>("RotZValue");

        rotXValueAddInteractable = GetEntity<Interactable>("RotXValueAdd");
        rotXValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("RotXValueAdd");
        rotYValueAddInteractable = GetEntity<Interactable>("RotYValueAdd");
        rotYValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("RotYValueAdd");
        rotZValueAddInteractable = GetEntity<Interactable>("RotZValueAdd");
        rotZValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("RotZValueAdd");

        rotXValueSubInteractable = GetEntity<Interactable>("RotXValueSub");
        rotXValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("RotXValueSub");
        rotYValueSubInteractable = GetEntity<Interactable>("RotYValueSub");
        rotYValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("RotYValueSub");
        rotZValueSubInteractable = GetEntity<Interactable>("RotZValueSub");
        rotZValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("RotZValueSub");

        scaleXValue = GetEntity<TextMeshProUGUI>("ScaleXValue");
        scaleYValue = GetEntity<TextMeshProUGUI>("ScaleYValue");
        scaleZValue = GetEntity<TextMeshProUGUI>("ScaleZValue");

        scaleXValueAddInteractable = GetEntity<Interactable>("ScaleXValueAdd");
        scaleXValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("ScaleXValueAdd");
        scaleYValueAddInteractable = GetEntity<Interactable>("ScaleYValueAdd");
        scaleYValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("ScaleYValueAdd");
        scaleZValueAddInteractable = GetEntity<Interactable>("ScaleZValueAdd");
        scaleZValueAddPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("ScaleZValueAdd");

        scaleXValueSubInteractable = GetEntity<Interactable>("ScaleXValueSub");
        scaleXValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("ScaleXValueSub");
        scaleYValueSubInteractable = GetEntity<Interactable>("ScaleYValueSub");
        scaleYValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("ScaleYValueSub");
        scaleZValueSubInteractable = GetEntity<Interactable>("ScaleZValueSub");
        scaleZValueSubPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("ScaleZValueSub");

        // GetEntity returns a Transform here, so .transform yields that same Transform.
        env = GetEntity<Transform>("Entity").transform;
    }

    // 获取环境移动数据
    [AddListenerEvent]
    private void SetEnvMoveData()
    {
        // Only InKind loads data; None and Offline return before anything is read or applied, and
        // any other mode value throws.
        switch (ListenerFrameComponent.Instance.modelSelect.GetOperationModel())
        {
            case OperationModel.InKind:
                // Builds the path the same way SaveEnvMoveData does, so a save followed by a later
                // load reads back the same file.
                if (File.Exists(RuntimeGlobal.GetDeviceStoragePath(false) +
                                "/InKindEnvMoveData.json"))
                {
                    Debug.LogError("找到InKindEnvMoveData");
                    // Replaces the whole inKindEnvMoveData object, including factor, with the
                    // deserialized file contents.
                    inKindEnvMoveData = JsonMapper.ToObject<EnvMoveData_InKind>(
                            FileOperationComponent.GetTextToLoad(RuntimeGlobal.GetDeviceStoragePath(false),
                                    "InKindEnvMoveData.json"));
                    Debug.LogError("InKindEnvMoveData:::" + inKindEnvMoveData.posx);
                }
                else
                {
                    // With no file, only the three scale fields are set, to 10000, which
                    // ChangeEnvPos turns into a local scale of 1; the other fields keep the type's
                    // defaults.
                    inKindEnvMoveData = new EnvMoveData_InKind { scalex = 10000, scaley = 10000, scalez = 10000 };
                    Debug.LogError("未找到InKindEnvMoveData");
                }
                // UpdateUI then ChangeEnvPos with its default isOffset of true, so the loaded
                // position is added to scanQrCodePos, which is zero if no scan has arrived yet.
                UpdateUI();
                ChangeEnvPos();

                break;
            // Where default sits among the case labels has no effect in C#; it only catches values
            // not listed, so None and Offline still reach the return below.
            default:
                throw new ArgumentOutOfRangeException();
            case OperationModel.None:
            case OperationModel.Offline:
                return;
        }
    }

    // 储存环境移动数据
    [AddListenerEvent]
    private void SaveEnvMoveData()
    {
        // Mirrors SetEnvMoveData: only InKind writes the file, None and Offline skip saving, and
        // other values throw. offlineEnvMoveData is never written here.
        switch (ListenerFrameComponent.Instance.modelSelect.GetOperationModel())
        {
            case OperationModel.InKind:
                // Serializes the whole inKindEnvMoveData to InKindEnvMoveData.json in device
                // storage, overwriting the file SetEnvMoveData reads.
                FileOperationComponent.SaveTextToLoad(RuntimeGlobal.GetDeviceStoragePath(false), "InKindEnvMoveData.json", JsonMapper.ToJson(inKindEnvMoveData));
                break;
            default:
                throw new ArgumentOutOfRangeException();
            case OperationModel.None:
            case OperationModel.Offline:
                return;
        }
    }

    /// <summary>
    /// Entry point of the component: wires the UI, then hides the EnvMove panel and resets its
    /// local scale to one.
    /// </summary>
    public override void StartComponent()
    {
        // Order matters: AddListener uses the button fields that InitView fills.
        InitView();
        AddListener();

        // Passes false to DisplayEntity for EnvMove, then forces that entity's local scale back to
        // Vector3.one.
        DisplayEntity(false, "EnvMove");
        GetEntity<Transform>("EnvMove").localScale = Vector3.one;
    }

    [AddListenerEvent]
    private void SetScanQrCodePos(Vector3 pos)
    {
        // Storing the scanned position and re-applying it makes a new scan move the environment at
        // once in InKind mode, keeping the current offset.
        scanQrCodePos = pos;
        ChangeEnvPos();
    }

    #region 监听

    /// <summary>
    /// Registers each of the eighteen buttons with its pressed and released handlers, then adds the
    /// Move task that keeps applying held steps. Calling it twice would register the handlers
    /// twice.
    /// </summary>
    [AddListenerEvent]
    private void AddListener()
    {
        // XYZ移动
        MRTKButtonListener.AddListener(moveXValueAddInteractable, moveXValueAddPressableButtonHoloLens2, null, null, MoveXAddPressed, MoveXAddReleased);
        MRTKButtonListener.AddListener(moveYValueAddInteractable, moveYValueAddPressableButtonHoloLens2, null, null, MoveYAddPressed, MoveYAddReleased);
        MRTKButtonListener.AddListener(moveZValueAddInteractable, moveZValueAddPressableButtonHoloLens2, null, null, MoveZAddPressed, MoveZAddReleased);

        MRTKButtonListener.AddListener(moveXValueSubInteractable, moveXValueSubPressableButtonHoloLens2, null, null, MoveXSubPressed, MoveXSubReleased);
        MRTKButtonListener.AddListener(moveYValueSubInteractable, moveYValueSubPressableButtonHoloLens2, null, null, MoveYSubPressed, MoveYSubReleased);
        MRTKButtonListener.AddListener(moveZValueSubInteractable, moveZValueSubPressableButtonHoloLens2, null, null, MoveZSubPressed, MoveZSubReleased);
        // XYZ旋转
        MRTKButtonListener.AddListener(rotXValueAddInteractable, rotXValueAddPressableButtonHoloLens2, null, null, RotXAddPressed, RotXAddReleased);
        MRTKButtonListener.AddListener(rotYValueAddInteractable, rotYValueAddPressableButtonHoloLens2, null, null, RotYAddPressed, RotYAddReleased);
        MRTKButtonListener.AddListener(rotZValueAddInteractable, rotZValueAddPressableButtonHoloLens2, null, null, RotZAddPressed, RotZAddReleased);

        MRTKButtonListener.AddListener(rotXValueSubInteractable, rotXValueSubPressableButtonHoloLens2, null, null, RotXSubPressed, RotXSubReleased);
        MRTKButtonListener.AddListener(rotYValueSubInteractable, rotYValueSubPressableButtonHoloLens2, null, null, RotYSubPressed, RotYSubReleased);
        MRTKButtonListener.AddListener(rotZValueSubInteractable, rotZValueSubPressableButtonHoloLens2, null, null, RotZSubPressed, RotZSubReleased);
        // XYZ缩放
        MRTKButtonListener.AddListener(scaleXValueAddInteractable, scaleXValueAddPressableButtonHoloLens2, null, null, ScaleXAddPressed, ScaleXAddReleased);
        MRTKButtonListener.AddListener(scaleYValueAddInteractable, scaleYValueAddPressableButtonHoloLens2, null, null, ScaleYAddPressed, ScaleYAddReleased);
        MRTKButtonListener.AddListener(scaleZValueAddInteractable, scaleZValueAddPressableButtonHoloLens2, null, null, ScaleZAddPressed, ScaleZAddReleased);

        MRTKButtonListener.AddListener(scaleXValueSubInteractable, scaleXValueSubPressableButtonHoloLens2, null, null, ScaleXSubPressed, ScaleXSubReleased);
        MRTKButtonListener.AddListener(scaleYValueSubInteractable, scaleYValueSubPressableButtonHoloLens2, null, null, ScaleYSubPressed, ScaleYSubReleased);
        MRTKButtonListener.AddListener(scaleZValueSubInteractable, scaleZValueSubPressableButtonHoloLens2, null, null, ScaleZSubPressed, ScaleZSubReleased);

        // 长按
        UniTaskFrameComponent.Instance.AddTask("设备移动", 0.04f, 0, null, null, Move);
    }

    /// <summary>
    /// Passes the same arguments as AddListener so each handler pair is unregistered, then removes
    /// the Move task by the name it was added under.
    /// </summary>
    [AddListenerEvent]
    private void RemoveListener()
    {
        // XYZ移动
        MRTKButtonListener.RemoveListener(moveXValueAddInteractable, moveXValueAddPressableButtonHoloLens2, null, null, MoveXAddPressed, MoveXAddReleased);
        MRTKButtonListener.RemoveListener(moveYValueAddInteractable, moveYValueAddPressableButtonHoloLens2, null, null, MoveYAddPressed, MoveYAddReleased);
        MRTKButtonListener.RemoveListener(moveZValueAddInteractable, moveZValueAddPressableButtonHoloLens2, null, null, MoveZAddPressed, MoveZAddReleased);

        MRTKButtonListener.RemoveListener(moveXValueSubInteractable, moveXValueSubPressableButtonHoloLens2, null, null, MoveXSubPressed, MoveXSubReleased);
        MRTKButtonListener.RemoveListener(moveYValueSubInteractable, moveYValueSubPressableButtonHoloLens2, null, null, MoveYSubPressed, MoveYSubReleased);
        MRTKButtonListener.RemoveListener(moveZValueSubInteractable, moveZValueSubPressableButtonHoloLens2, null, null, MoveZSubPressed, MoveZSubReleased);
        // XYZ旋转
        MRTKButtonListener.RemoveListener(rotXValueAddInteractable, rotXValueAddPressableButtonHoloLens2, null, null, RotXAddPressed, RotXAddReleased);
        MRTKButtonListener.RemoveListener(rotYValueAddInteractable, rotYValueAddPressableButtonHoloLens2, null, null, RotYAddPressed, RotYAddReleased);
        MRTKButtonListener.RemoveListener(rotZValueAddInteractable, rotZValueAddPressableButtonHoloLens2, null, null, RotZAddPressed, RotZAddReleased);

        MRTKButtonListener.RemoveListener(rotXValueSubInteractable, rotXValueSubPressableButtonHoloLens2, null, null, RotXSubPressed, RotXSubReleased);
        MRTKButtonListener.RemoveListener(rotYValueSubInteractable, rotYValueSubPressableButtonHoloLens2, null, null, RotYSubPressed, RotYSubReleased);
        MRTKButtonListener.RemoveListener(rotZValueSubInteractable, rotZValueSubPressableButtonHoloLens2, null, null, RotZSubPressed, RotZSubReleased);
        // XYZ缩放
        MRTKButtonListener.RemoveListener(scaleXValueAddInteractable, scaleXValueAddPressableButtonHoloLens2, null, null, ScaleXAddPressed, ScaleXAddReleased);
        MRTKButtonListener.RemoveListener(scaleYValueAddInteractable, scaleYValueAddPressableButtonHoloLens2, null, null, ScaleYAddPressed, ScaleYAddReleased);
        MRTKButtonListener.RemoveListener(scaleZValueAddInteractable, scaleZValueAddPressableButtonHoloLens2, null, null, ScaleZAddPressed, ScaleZAddReleased);

        MRTKButtonListener.RemoveListener(scaleXValueSubInteractable, scaleXValueSubPressableButtonHoloLens2, null, null, ScaleXSubPressed, ScaleXSubReleased);
        MRTKButtonListener.RemoveListener(scaleYValueSubInteractable, scaleYValueSubPressableButtonHoloLens2, null, null, ScaleYSubPressed, ScaleYSubReleased);
        MRTKButtonListener.RemoveListener(scaleZValueSubInteractable, scaleZValueSubPressableButtonHoloLens2, null, null, ScaleZSubPressed, ScaleZSubReleased);

        // 长按
        UniTaskFrameComponent.Instance.RemoveTask("设备移动");
    }

    #region 缩放

    /// <summary>
    /// Every pressed handler follows this pattern: change one stored value by factor at once, apply
    /// it, refresh the labels, then schedule a named task whose action sets the held flag. If the
    /// button is released before that task runs its action, the flag never turns true and the press
    /// yields exactly one step.
    /// </summary>
    private void ScaleXAddPressed()
    {
        // Scale is stored times 10000, so with a factor of 100 one press moves the X scale from 1
        // to 1.01.
        inKindEnvMoveData.scalex += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        // The task name is the key the released handler uses to remove it, so the two names must
        // stay identical.
        UniTaskFrameComponent.Instance.AddTask("ScaleXAdd", 0.5f, 0, null, null, () =>
            {
                scaleXAddPressed = true;
            });
    }

    /// <summary>
    /// Every released handler removes its named task first, so the action cannot set the flag
    /// later, and then clears the flag so Move stops stepping this axis.
    /// </summary>
    private void ScaleXAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("ScaleXAdd");
        scaleXAddPressed = false;
    }

    /// <summary>
    /// Same as ScaleXAddPressed for the Y scale.
    /// </summary>
    private void ScaleYAddPressed()
    {
        inKindEnvMoveData.scaley += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("ScaleYAdd", 0.5f, 0, null, null, () =>
            {
                scaleYAddPressed = true;
            });
    }

    private void ScaleYAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("ScaleYAdd");
        scaleYAddPressed = false;
    }

    /// <summary>
    /// Same as ScaleXAddPressed for the Z scale.
    /// </summary>
    private void ScaleZAddPressed()
    {
        inKindEnvMoveData.scalez += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("ScaleZAdd", 0.5f, 0, null, null, () =>
            {
                scaleZAddPressed = true;
            });
    }

    private void ScaleZAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("ScaleZAdd");
        scaleZAddPressed = false;
    }

    /// <summary>
    /// Lowers the X scale by factor. Nothing here stops it at zero or below; ChangeEnvPos passes
    /// any result straight into localScale.
    /// </summary>
    private void ScaleXSubPressed()
    {
        inKindEnvMoveData.scalex -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("ScaleXSub", 0.5f, 0, null, null, () =>
            {
                scaleXSubPressed = true;
            });
    }

    private void ScaleXSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("ScaleXSub");
        scaleXSubPressed = false;
    }

    /// <summary>
    /// Lowers the Y scale by factor, with the same lack of a lower limit as the X case.
    /// </summary>
    private void ScaleYSubPressed()
    {
        inKindEnvMoveData.scaley -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("ScaleYSub", 0.5f, 0, null, null, () =>
            {
                scaleYSubPressed = true;
            });
    }

    private void ScaleYSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("ScaleYSub");
        scaleYSubPressed = false;
    }

    /// <summary>
    /// Lowers the Z scale by factor, with the same lack of a lower limit as the X case.
    /// </summary>
    private void ScaleZSubPressed()
    {
        inKindEnvMoveData.scalez -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("ScaleZSub", 0.5f, 0, null, null, () =>
            {
                scaleZSubPressed = true;
            });
    }

    private void ScaleZSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("ScaleZSub");
        scaleZSubPressed = false;
    }

    #endregion

    #region 旋转

    /// <summary>
    /// Rotation is stored times 10000 and ChangeEnvPos divides it back into Euler degrees, so with
    /// a factor of 100 one press adds 0.01 degrees about X.
    /// </summary>
    private void RotXAddPressed()
    {
        inKindEnvMoveData.rotx += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("RotXAdd", 0.5f, 0, null, null, () =>
            {
                rotXAddPressed = true;
            });
    }

    private void RotXAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("RotXAdd");
        rotXAddPressed = false;
    }

    /// <summary>
    /// Same as RotXAddPressed about Y.
    /// </summary>
    private void RotYAddPressed()
    {
        inKindEnvMoveData.roty += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("RotYAdd", 0.5f, 0, null, null, () =>
            {
                rotYAddPressed = true;
            });
    }

    private void RotYAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("RotYAdd");
        rotYAddPressed = false;
    }

    /// <summary>
    /// Same as RotXAddPressed about Z.
    /// </summary>
    private void RotZAddPressed()
    {
        inKindEnvMoveData.rotz += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("RotZAdd", 0.5f, 0, null, null, () =>
            {
                rotZAddPressed = true;
            });
    }

    private void RotZAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("RotZAdd");
        rotZAddPressed = false;
    }

    /// <summary>
    /// Lowers the X angle by factor; the value is not wrapped, so repeated steps can pass below
    /// zero and Unity receives whatever Euler angle results.
    /// </summary>
    private void RotXSubPressed()
    {
        inKindEnvMoveData.rotx -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("RotXSub", 0.5f, 0, null, null, () =>
            {
                rotXSubPressed = true;
            });
    }

    private void RotXSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("RotXSub");
        rotXSubPressed = false;
    }

    /// <summary>
    /// Lowers the Y angle by factor, unwrapped as in the X case.
    /// </summary>
    private void RotYSubPressed()
    {
        inKindEnvMoveData.roty -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("RotYSub", 0.5f, 0, null, null, () =>
            {
                rotYSubPressed = true;
            });
    }

    private void RotYSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("RotYSub");
        rotYSubPressed = false;
    }

    /// <summary>
    /// Lowers the Z angle by factor, unwrapped as in the X case.
    /// </summary>
    private void RotZSubPressed()
    {
        inKindEnvMoveData.rotz -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("RotZSub", 0.5f, 0, null, null, () =>
            {
                rotZSubPressed = true;
            });
    }

    private void RotZSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("RotZSub");
        rotZSubPressed = false;
    }

    #endregion

    #region 移动

    /// <summary>
    /// Position is stored times 10000, so with a factor of 100 one press moves the environment 0.01
    /// units along X, relative to scanQrCodePos in InKind mode.
    /// </summary>
    private void MoveXAddPressed()
    {
        inKindEnvMoveData.posx += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("MoveXAdd", 0.5f, 0, null, null, () =>
            {
                moveXAddPressed = true;
            });
    }

    private void MoveXAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("MoveXAdd");
        moveXAddPressed = false;
    }

    /// <summary>
    /// Same as MoveXAddPressed along Y.
    /// </summary>
    private void MoveYAddPressed()
    {
        inKindEnvMoveData.posy += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("MoveYAdd", 0.5f, 0, null, null, () =>
            {
                moveYAddPressed = true;
            });
    }

    private void MoveYAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("MoveYAdd");
        moveYAddPressed = false;
    }

    /// <summary>
    /// Same as MoveXAddPressed along Z.
    /// </summary>
    private void MoveZAddPressed()
    {
        inKindEnvMoveData.posz += inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("MoveZAdd", 0.5f, 0, null, null, () =>
            {
                moveZAddPressed = true;
            });
    }

    private void MoveZAddReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("MoveZAdd");
        moveZAddPressed = false;
    }

    /// <summary>
    /// Moves along negative X by factor.
    /// </summary>
    private void MoveXSubPressed()
    {
        inKindEnvMoveData.posx -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("MoveXSub", 0.5f, 0, null, null, () =>
            {
                moveXSubPressed = true;
            });
    }

    private void MoveXSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("MoveXSub");
        moveXSubPressed = false;
    }

    /// <summary>
    /// Moves along negative Y by factor.
    /// </summary>
    private void MoveYSubPressed()
    {
        inKindEnvMoveData.posy -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("MoveYSub", 0.5f, 0, null, null, () =>
            {
                moveYSubPressed = true;
            });
    }

    private void MoveYSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("MoveYSub");
        moveYSubPressed = false;
    }

    /// <summary>
    /// Moves along negative Z by factor.
    /// </summary>
    private void MoveZSubPressed()
    {
        inKindEnvMoveData.posz -= inKindEnvMoveData.factor;
        ChangeEnvPos();
        UpdateUI();
        UniTaskFrameComponent.Instance.AddTask("MoveZSub", 0.5f, 0, null, null, () =>
            {
                moveZSubPressed = true;
            });
    }

    private void MoveZSubReleased()
    {
        UniTaskFrameComponent.Instance.RemoveTask("MoveZSub");
        moveZSubPressed = false;
    }

    #endregion

    /// <summary>
    /// Body of the task added in AddListener. Each held flag applies one step of factor to its own
    /// field. The flags are checked independently, so several axes can change in one run, and
    /// holding both plus and minus on one axis cancels out.
    /// </summary>
    private void Move()
    {
        // Returns without touching data, transform or labels while GetEntityState reports false
        // for Entity.
        if (!GetEntityState("Entity"))
        {
            return;
        }

        // Flags only become true after a button's delayed task has run, so a brief tap never
        // reaches these branches.
        if (moveXAddPressed)
        {
            inKindEnvMoveData.posx += inKindEnvMoveData.factor;
        }

        if (moveYAddPressed)
        {
            inKindEnvMoveData.posy += inKindEnvMoveData.factor;
        }

        if (moveZAddPressed)
        {
            inKindEnvMoveData.posz += inKindEnvMoveData.factor;
        }

        if (moveXSubPressed)
        {
            inKindEnvMoveData.posx -= inKindEnvMoveData.factor;
        }

        if (moveYSubPressed)
        {
            inKindEnvMoveData.posy -= inKindEnvMoveData.factor;
        }

        if (moveZSubPressed)
        {
            inKindEnvMoveData.posz -= inKindEnvMoveData.factor;
        }

        // Rotation steps use the same factor as position and scale; no separate step size exists
        // per kind of value.
        if (rotXAddPressed)
        {
            inKindEnvMoveData.rotx += inKindEnvMoveData.factor;
        }

        if (rotYAddPressed)
        {
            inKindEnvMoveData.roty += inKindEnvMoveData.factor;
        }

        if (rotZAddPressed)
        {
            inKindEnvMoveData.rotz += inKindEnvMoveData.factor;
        }

        if (rotXSubPressed)
        {
            inKindEnvMoveData.rotx -= inKindEnvMoveData.factor;
        }

        if (rotYSubPressed)
        {
            inKindEnvMoveData.roty -= inKindEnvMoveData.factor;
        }

        if (rotZSubPressed)
        {
            inKindEnvMoveData.rotz -= inKindEnvMoveData.factor;
        }

        // Scale steps use the same factor as position and rotation.
        if (scaleXAddPressed)
        {
            inKindEnvMoveData.scalex += inKindEnvMoveData.factor;
        }

        if (scaleYAddPressed)
        {
            inKindEnvMoveData.scaley += inKindEnvMoveData.factor;
        }

        if (scaleZAddPressed)
        {
            inKindEnvMoveData.scalez += inKindEnvMoveData.factor;
        }

        if (scaleXSubPressed)
        {
            inKindEnvMoveData.scalex -= inKindEnvMoveData.factor;
        }

        if (scaleYSubPressed)
        {
            inKindEnvMoveData.scaley -= inKindEnvMoveData.factor;
        }

        if (scaleZSubPressed)
        {
            inKindEnvMoveData.scalez -= inKindEnvMoveData.factor;
        }

        // Runs after every check, even when no flag is set, so each run reapplies the transform
        // relative to scanQrCodePos and rewrites all nine labels.
        ChangeEnvPos(true);
        UpdateUI();
    }

    #endregion

    /// <summary>
    /// Saves the adjustments when the component ends; nothing unregisters listeners here, as this
    /// override calls only SaveEnvMoveData.
    /// </summary>
    public override void EndComponent()
    {
        SaveEnvMoveData();
    }

    #region OnScreen

    // 输入环境（全息）移动数据
    public EnvMoveData_Offline offlineEnvMoveData = new EnvMoveData_Offline();

    /// <summary>
    /// The initializer gives a unit scale (10000 / 10000 = 1) before any file is loaded;
    /// SetEnvMoveData replaces this object in InKind mode.
    /// </summary>
    public EnvMoveData_InKind inKindEnvMoveData = new EnvMoveData_InKind { scalex = 10000, scaley = 10000, scalez = 10000 };

    #region 功能函数

    /// <summary>
    /// This writes the stored adjustment into the environment's world position, world Euler angles
    /// and local scale. isOffset defaults to true, so calls with no arguments anchor to the scanned
    /// position. Any mode other than InKind picks the offline data.
    /// </summary>
    private void ChangeEnvPos(bool isOffset = true)
    {
        // The mode is read again on every call, so a mode change takes effect on the next press or
        // Move run without any other reset.
        bool isOffline = ListenerFrameComponent.Instance.modelSelect.GetOperationModel() != OperationModel.InKind;
        if (isOffline)
        {
            // Offline values are written as they are, without the division by 10000 used in the
            // InKind branch and without scanQrCodePos.
            env.position = new Vector3(offlineEnvMoveData.posx,
                    offlineEnvMoveData.posy,
                    offlineEnvMoveData.posz);
            env.eulerAngles = new Vector3(offlineEnvMoveData.rotx,
                    offlineEnvMoveData.roty,
                    offlineEnvMoveData.rotz);
            env.localScale = new Vector3(offlineEnvMoveData.scalex,
                    offlineEnvMoveData.scaley,
                    offlineEnvMoveData.scalez);

            return;
        }

        // Each call in this class either omits the argument or passes true, so the InKind result
        // is always offset by scanQrCodePos.
        if (isOffset)
        {
            // Example: posx 5000 with scanQrCodePos.x 1.2 gives a world X of 0.5 + 1.2 = 1.7.
            env.position = new Vector3(inKindEnvMoveData.posx / 10000f,
                    inKindEnvMoveData.posy / 10000f,
                    inKindEnvMoveData.posz / 10000f) + scanQrCodePos;
        }
        else
        {
            // Without the offset, the stored value is the world position itself.
            env.position = new Vector3(inKindEnvMoveData.posx / 10000f,
                    inKindEnvMoveData.posy / 10000f, inKindEnvMoveData.posz / 10000f);
        }
        // Sets world-space Euler angles; roty 900000 becomes 90 degrees about Y.
        env.eulerAngles = new Vector3(inKindEnvMoveData.rotx / 10000f, inKindEnvMoveData.roty / 10000f,
                inKindEnvMoveData.rotz / 10000f);
        // localScale is relative to any parent of env, unlike position and rotation, which are set
        // in world space.
        env.localScale = new Vector3(inKindEnvMoveData.scalex / 10000f, inKindEnvMoveData.scaley / 10000f,
                inKindEnvMoveData.scalez / 10000f);

        // Moves the child at index 10 of the object named Canvas to env's new world position plus
        // a fixed offset. The lookup runs on every call and needs a Canvas with at least eleven
        // children, or it throws.
        GameObject.Find("Canvas").transform.GetChild(10).position = env.transform.position + new Vector3(2.3219f, 0.0951f, 0.218f);
    }

    /// <summary>
    /// Always shows inKindEnvMoveData, whichever mode is active, dividing each value by 10000 to
    /// match what ChangeEnvPos applies in InKind mode.
    /// </summary>
    private void UpdateUI()
    {
        // float.ToString uses the current culture, so 12345 shows as 1.2345 or 1,2345 depending on
        // the device's locale.
        moveXValue.text = (inKindEnvMoveData.posx / 10000f).ToString();
        moveYValue.text = (inKindEnvMoveData.posy / 10000f).ToString();
        moveZValue.text = (inKindEnvMoveData.posz / 10000f).ToString();
        rotXValue.text = (inKindEnvMoveData.rotx / 10000f).ToString();
        rotYValue.text = (inKindEnvMoveData.roty / 10000f).ToString();
        rotZValue.text = (inKindEnvMoveData.rotz / 10000f).ToString();
        // With the default scale data these three labels show 1.
        scaleXValue.text = (inKindEnvMoveData.scalex / 10000f).ToString();
        scaleYValue.text = (inKindEnvMoveData.scaley / 10000f).ToString();
        scaleZValue.text = (inKindEnvMoveData.scalez / 10000f).ToString();
    }

    #endregion

    #endregion
}
