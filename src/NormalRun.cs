/*
 * Drives a mixed-reality control panel built on MRTK buttons. InitView binds scene objects by path
 * into the fields, and Init then attaches handlers to them and calls
 * normalRunSceneComponent.OnInit. A return button, three selection buttons and open/close buttons
 * each act on release after a 245 ms pause. The selection buttons set startIndex to 1, 2 or 3, and
 * open/close set isStart. Each of these five handlers then passes both shared values to StartRun.
 * Four readout setters display values to two decimals and hide a readout on zero, and OnViewHide
 * detaches the Init handlers and calls OnEnd.
 */
using Cysharp.Threading.Tasks;
using VallezaFramework;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity adds a BaseWindowGenerateScripts component to the GameObject if one is missing when this
/// component is added.
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class NormalRun : BaseWindow
{
    /// <summary>
    /// Each button keeps its GameObject, Interactable and PressableButtonHoloLens2 from one path,
    /// plus Select/NoSelect images that the hover handlers swap.
    /// </summary>
    private GameObject _return;
    private Interactable _returnInteractable;
    private PressableButtonHoloLens2 _returnPressableButtonHoloLens2;
    private Image _returnSelect;
    private Image _returnNoSelect;

    private GameObject _uI;
    private Image _xinChun;
    private TMPro.TextMeshProUGUI _xinChunText;
    private Image _benGan;
    private TMPro.TextMeshProUGUI _benGanText;
    private Image _liuSuan;
    private TMPro.TextMeshProUGUI _liuSuanText;
    private Image _wenDu;
    private TMPro.TextMeshProUGUI _wenDuText;
    private Image _openImg;
    private GameObject _open;
    private Interactable _openInteractable;
    private PressableButtonHoloLens2 _openPressableButtonHoloLens2;
    private Image _closeImg;
    private GameObject _close;
    private Interactable _closeInteractable;
    private PressableButtonHoloLens2 _closePressableButtonHoloLens2;

    private Image _jiangShiNoSelect;
    private Image _jiangShiSelect;
    private GameObject _jiangShi;
    private Interactable _jiangShiInteractable;
    private PressableButtonHoloLens2 _jiangShiPressableButtonHoloLens2;
    private Image _kuangShiNoSelect;
    private Image _kuangShiSelect;
    private GameObject _kuangShi;
    private Interactable _kuangShiInteractable;
    private PressableButtonHoloLens2 _kuangShiPressableButtonHoloLens2;
    private Image _zhouShiNoSelect;
    private Image _zhouShiSelect;
    private GameObject _zhouShi;
    private Interactable _zhouShiInteractable;
    private PressableButtonHoloLens2 _zhouShiPressableButtonHoloLens2;

    /// <summary>
    /// Holds 1, 2 or 3 as set by the JiangShi, KuangShi and ZhouShi releases. It starts at 1, so
    /// Open before any selection runs StartRun(1, true).
    /// </summary>
    private int startIndex = 1;
    /// <summary>
    /// Set by the Open and Close releases and passed with startIndex on every StartRun call, so a
    /// later selection keeps the current open/close state.
    /// </summary>
    private bool isStart = false;

    public override void Init()
    {
        // Init relies on InitView having filled these fields. Each button gets hover, unhover,
        // press and release handlers for both its Interactable and its pressable-button component.
        MRTKButtonListener.AddListener(_returnInteractable, _returnPressableButtonHoloLens2, OnReturnEnter, OnReturnExit, OnReturnPressed, OnReturnRelease);

        MRTKButtonListener.AddListener(_jiangShiInteractable, _jiangShiPressableButtonHoloLens2, OnJiangShiEnter, OnJiangShiExit, OnJiangShiPressed, OnJiangShiRelease);
        MRTKButtonListener.AddListener(_kuangShiInteractable, _kuangShiPressableButtonHoloLens2, OnKuangShiEnter, OnKuangShiExit, OnKuangShiPressed, OnKuangShiRelease);
        MRTKButtonListener.AddListener(_zhouShiInteractable, _zhouShiPressableButtonHoloLens2, OnZhouShiEnter, OnZhouShiExit, OnZhouShiPressed, OnZhouShiRelease);

        (_openInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnPress.AddListener(OnOpenPressed);
        (_openInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnRelease.AddListener(OnOpenRelease);
        // Open and Close are wired by hand with press and release only, so they have no hover
        // highlight. The cast requires the first InteractableEvents entry to be an
        // InteractableOnPressReceiver, otherwise the null result throws here.
        _openPressableButtonHoloLens2.ButtonPressed.AddListener(OnOpenPressed);
        _openPressableButtonHoloLens2.ButtonReleased.AddListener(OnOpenRelease);

        (_closeInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnPress.AddListener(OnClosePressed);
        (_closeInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnRelease.AddListener(OnCloseRelease);
        _closePressableButtonHoloLens2.ButtonPressed.AddListener(OnClosePressed);
        _closePressableButtonHoloLens2.ButtonReleased.AddListener(OnCloseRelease);

        // Paired with OnEnd in OnViewHide, so each Init/hide cycle starts and ends the scene
        // component once.
        ListenerFrameComponent.Instance.normalRunSceneComponent.OnInit();

        // The panel opens with the open/close controls and the selection buttons hidden until
        // ShowSwitch(true) runs.
        ShowSwitch(false);

        // Moves the whole UI panel to the world position of the "JXF_nbjg" entity each time Init
        // runs.
        _uI.transform.position = GetEntity<Transform>("JXF_nbjg").position;
    }

    protected override void InitView()
    {
        // Paths are relative to this window. One path is bound several times because one
        // GameObject carries the Interactable, the pressable button and the GameObject reference.
        BindUi(ref _return, "Return");
        BindUi(ref _returnInteractable, "Return");
        BindUi(ref _returnPressableButtonHoloLens2, "Return");
        BindUi(ref _returnSelect, "ReturnSelect");
        BindUi(ref _returnNoSelect, "ReturnNoSelect");

        BindUi(ref _uI, "UI");
        BindUi(ref _xinChun, "UI/XinChun");
        BindUi(ref _xinChunText, "UI/XinChun/XinChunText");
        BindUi(ref _benGan, "UI/BenGan");
        BindUi(ref _benGanText, "UI/BenGan/BenGanText");
        BindUi(ref _liuSuan, "UI/LiuSuan");
        BindUi(ref _liuSuanText, "UI/LiuSuan/LiuSuanText");
        BindUi(ref _wenDu, "UI/WenDu");
        BindUi(ref _wenDuText, "UI/WenDu/WenDuText");
        BindUi(ref _openImg, "UI/OpenImg");
        BindUi(ref _open, "UI/Open");
        BindUi(ref _openInteractable, "UI/Open");
        BindUi(ref _openPressableButtonHoloLens2, "UI/Open");
        BindUi(ref _closeImg, "UI/CloseImg");
        BindUi(ref _close, "UI/Close");
        BindUi(ref _closeInteractable, "UI/Close");
        BindUi(ref _closePressableButtonHoloLens2, "UI/Close");

        BindUi(ref _jiangShiNoSelect, "UI/JiangShiNoSelect");
        BindUi(ref _jiangShiSelect, "UI/JiangShiSelect");
        BindUi(ref _jiangShi, "UI/JiangShi");
        BindUi(ref _jiangShiInteractable, "UI/JiangShi");
        BindUi(ref _jiangShiPressableButtonHoloLens2, "UI/JiangShi");
        BindUi(ref _kuangShiNoSelect, "UI/KuangShiNoSelect");
        BindUi(ref _kuangShiSelect, "UI/KuangShiSelect");
        BindUi(ref _kuangShi, "UI/KuangShi");
        BindUi(ref _kuangShiInteractable, "UI/KuangShi");
        BindUi(ref _kuangShiPressableButtonHoloLens2, "UI/KuangShi");
        BindUi(ref _zhouShiNoSelect, "UI/ZhouShiNoSelect");
        BindUi(ref _zhouShiSelect, "UI/ZhouShiSelect");
        BindUi(ref _zhouShi, "UI/ZhouShi");
        BindUi(ref _zhouShiInteractable, "UI/ZhouShi");
        BindUi(ref _zhouShiPressableButtonHoloLens2, "UI/ZhouShi");
    }

    /// <summary>
    /// Left empty because the button listeners are attached in Init and detached in OnViewHide
    /// instead.
    /// </summary>
    protected override void InitListener()
    {

    }

    /// <summary>
    /// Hover shows the Select image and hides the NoSelect image, and unhover reverses this.
    /// </summary>
    private void OnReturnEnter()
    {
        DisPlayObj(true, _returnSelect);
        DisPlayObj(false, _returnNoSelect);
    }

    private void OnReturnExit()
    {
        DisPlayObj(false, _returnSelect);
        DisPlayObj(true, _returnNoSelect);
    }

    /// <summary>
    /// Press only plays a sound; the action happens on release, so a press that is dragged away can
    /// still be cancelled.
    /// </summary>
    private void OnReturnPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }
    private async void OnReturnRelease()
    {
        // A release counts only if the button still has focus or is being touched, so letting go
        // after moving off the button does nothing.
        if (!_returnInteractable.HasFocus && !_returnPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();

        // Waits 245 ms after the unpress sound before acting. Because this is async void, the
        // continuation still runs even if the view is hidden meanwhile, and exceptions do not
        // reach the caller.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // Hides this window before showing PracticeMode, which also triggers OnViewHide and
        // removes these handlers.
        HideThisView();
        ShowView(typeof(PracticeMode));
    }

    private void OnJiangShiEnter()
    {
        DisPlayObj(true, _jiangShiSelect);
        DisPlayObj(false, _jiangShiNoSelect);
    }

    private void OnJiangShiExit()
    {
        DisPlayObj(false, _jiangShiSelect);
        DisPlayObj(true, _jiangShiNoSelect);
    }

    private void OnJiangShiPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnJiangShiRelease()
    {
        if (!_jiangShiInteractable.HasFocus && !_jiangShiPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // Uses the current isStart: if Open was released earlier, this calls StartRun(1, true).
        startIndex = 1;
        ListenerFrameComponent.Instance.normalRunSceneComponent.StartRun(startIndex, isStart);
    }


    private void OnKuangShiEnter()
    {
        DisPlayObj(true, _kuangShiSelect);
        DisPlayObj(false, _kuangShiNoSelect);
    }

    private void OnKuangShiExit()
    {
        DisPlayObj(false, _kuangShiSelect);
        DisPlayObj(true, _kuangShiNoSelect);
    }

    private void OnKuangShiPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnKuangShiRelease()
    {
        if (!_kuangShiInteractable.HasFocus && !_kuangShiPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // After Open, releasing this button calls StartRun(2, true).
        startIndex = 2;
        ListenerFrameComponent.Instance.normalRunSceneComponent.StartRun(startIndex, isStart);
    }

    private void OnZhouShiEnter()
    {
        DisPlayObj(true, _zhouShiSelect);
        DisPlayObj(false, _zhouShiNoSelect);
    }

    private void OnZhouShiExit()
    {
        DisPlayObj(false, _zhouShiSelect);
        DisPlayObj(true, _zhouShiNoSelect);
    }

    private void OnZhouShiPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnZhouShiRelease()
    {
        if (!_zhouShiInteractable.HasFocus && !_zhouShiPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // After Close, releasing this button calls StartRun(3, false).
        startIndex = 3;
        ListenerFrameComponent.Instance.normalRunSceneComponent.StartRun(startIndex, isStart);
    }


    private void OnOpenPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnOpenRelease()
    {
        if (!_openInteractable.HasFocus && !_openPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // Keeps the last selected startIndex and only switches the state on, so Open after ZhouShi
        // calls StartRun(3, true).
        isStart = true;
        ListenerFrameComponent.Instance.normalRunSceneComponent.StartRun(startIndex, isStart);
    }

    private void OnClosePressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnCloseRelease()
    {
        if (!_closeInteractable.HasFocus && !_closePressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // Keeps startIndex and switches the state off, so a later selection release passes false.
        isStart = false;
        ListenerFrameComponent.Instance.normalRunSceneComponent.StartRun(startIndex, isStart);
    }

    [AddListenerEvent]
    private void SetXinChunValue(float value)
    {
        // Uses an exact zero test, so 0.001 stays visible and shows "0.00kg" while only 0 hides
        // the readout.
        if (value == 0)
        {
            _xinChun.gameObject.SetActive(false);
            return;
        }


        // Reactivates the readout only when it is hidden, so repeated non-zero updates just
        // rewrite the text.
        if (!_xinChun.gameObject.activeSelf)
        {
            _xinChun.gameObject.SetActive(true);
        }

        // "f2" rounds to two decimals, so 3.456 becomes "3.46kg". The current culture may use a
        // comma as the decimal separator.
        _xinChunText.text = value.ToString("f2") + "kg";
    }

    [AddListenerEvent]
    private void SetBenGanValue(float value)
    {
        if (value == 0)
        {
            _benGan.gameObject.SetActive(false);
            return;
        }

        if (!_benGan.gameObject.activeSelf)
        {
            _benGan.gameObject.SetActive(true);
        }

        // Same rule as the other readouts: zero hides the box, and other values show two decimals
        // plus "kg".
        _benGanText.text = value.ToString("f2") + "kg";
    }

    [AddListenerEvent]
    private void SetLiuSuanValue(float value)
    {
        if (value == 0)
        {
            _liuSuan.gameObject.SetActive(false);
            return;
        }

        if (!_liuSuan.gameObject.activeSelf)
        {
            _liuSuan.gameObject.SetActive(true);
        }

        // For example, 12 shows as "12.00kg", and 0 hides the LiuSuan box without changing its
        // text.
        _liuSuanText.text = value.ToString("f2") + "kg";
    }

    [AddListenerEvent]
    private void SetWenDuValue(float value)
    {
        if (value == 0)
        {
            _wenDu.gameObject.SetActive(false);
            return;
        }

        if (!_wenDu.gameObject.activeSelf)
        {
            _wenDu.gameObject.SetActive(true);
        }

        // This readout uses a degree Celsius suffix instead of "kg", so 21.5 shows as "21.50℃".
        _wenDuText.text = value.ToString("f2") + "℃";
    }

    [AddListenerEvent]
    private void ShowSwitch(bool isShow)
    {
        // Toggles the open/close images and buttons and the NoSelect images and button objects of
        // the three selectors. The Select images are left as they are, so one turned on by hover
        // stays visible when the buttons hide.
        _openImg.gameObject.SetActive(isShow);
        _open.gameObject.SetActive(isShow);
        _close.gameObject.SetActive(isShow);
        _closeImg.gameObject.SetActive(isShow);
        _jiangShiNoSelect.gameObject.SetActive(isShow);
        _jiangShiPressableButtonHoloLens2.gameObject.SetActive(isShow);
        _kuangShiNoSelect.gameObject.SetActive(isShow);
        _kuangShiPressableButtonHoloLens2.gameObject.SetActive(isShow);
        _zhouShiNoSelect.gameObject.SetActive(isShow);
        _zhouShiPressableButtonHoloLens2.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Removes the same delegates Init added. Any handler added in Init but not removed here would
    /// stay attached and be added again on the next Init, so a release would fire twice.
    /// </summary>
    public override void OnViewHide()
    {
        base.OnViewHide();

        MRTKButtonListener.RemoveListener(_returnInteractable, _returnPressableButtonHoloLens2, OnReturnEnter, OnReturnExit, OnReturnPressed, OnReturnRelease);

        MRTKButtonListener.RemoveListener(_jiangShiInteractable, _jiangShiPressableButtonHoloLens2, OnJiangShiEnter, OnJiangShiExit, OnJiangShiPressed, OnJiangShiRelease);
        MRTKButtonListener.RemoveListener(_kuangShiInteractable, _kuangShiPressableButtonHoloLens2, OnKuangShiEnter, OnKuangShiExit, OnKuangShiPressed, OnKuangShiRelease);
        MRTKButtonListener.RemoveListener(_zhouShiInteractable, _zhouShiPressableButtonHoloLens2, OnZhouShiEnter, OnZhouShiExit, OnZhouShiPressed, OnZhouShiRelease);

        (_openInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnPress.RemoveListener(OnOpenPressed);
        (_openInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnRelease.RemoveListener(OnOpenRelease);
        _openPressableButtonHoloLens2.ButtonPressed.RemoveListener(OnOpenPressed);
        _openPressableButtonHoloLens2.ButtonReleased.RemoveListener(OnOpenRelease);

        (_closeInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnPress.RemoveListener(OnClosePressed);
        (_closeInteractable.InteractableEvents[0].Receiver as InteractableOnPressReceiver).OnRelease.RemoveListener(OnCloseRelease);
        _closePressableButtonHoloLens2.ButtonPressed.RemoveListener(OnClosePressed);
        _closePressableButtonHoloLens2.ButtonReleased.RemoveListener(OnCloseRelease);

        ListenerFrameComponent.Instance.normalRunSceneComponent.OnEnd();
    }
}
