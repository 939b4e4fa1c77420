/*
 * Connects up to four callbacks to a pressable button, and disconnects them through the same
 * routine, so the add and remove paths stay symmetric. The pressed and released callbacks are
 * attached to two sources, the Interactable's press receiver and the pressable button's own
 * events, so either kind of press reaches them.
 */
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine.Events;

namespace VallezaFramework
{
    /// <summary>
    /// Wires a button's callbacks: enter and exit on the Interactable's focus on and off; pressed and
    /// released both on receiver 0's OnPress/OnRelease and on the pressable button's
    /// ButtonPressed/ButtonReleased. Null callbacks are skipped.
    /// </summary>
    public static class MRTKButtonListener
    {
        public static void AddListener(Interactable interactable, PressableButtonHoloLens2 pressableButton, UnityAction enter, UnityAction exit, UnityAction pressed, UnityAction released)
        {
            SetListener(true, interactable, pressableButton, enter, exit, pressed, released);
        }

        public static void RemoveListener(Interactable interactable, PressableButtonHoloLens2 pressableButton, UnityAction enter, UnityAction exit, UnityAction pressed, UnityAction released)
        {
            SetListener(false, interactable, pressableButton, enter, exit, pressed, released);
        }

        private static void SetListener(bool isAdd, Interactable interactable, PressableButtonHoloLens2 pressableButton, UnityAction enter, UnityAction exit, UnityAction pressed, UnityAction released)
        {
            // The focus receiver is found by type anywhere in the list, but the press receiver is
            // taken at index 0, the order that ReactorScene.Button builds.
            var focusReceiver = interactable.InteractableEvents.Select(e => e.Receiver).OfType<InteractableOnFocusReceiver>().FirstOrDefault();
            var pressReceiver = interactable.InteractableEvents[0].Receiver as InteractableOnPressReceiver;
            SetListener(isAdd, focusReceiver?.OnFocusOn, enter);
            SetListener(isAdd, focusReceiver?.OnFocusOff, exit);
            SetListener(isAdd, pressReceiver.OnPress, pressed);
            SetListener(isAdd, pressReceiver.OnRelease, released);
            SetListener(isAdd, pressableButton.ButtonPressed, pressed);
            SetListener(isAdd, pressableButton.ButtonReleased, released);
        }

        /// <summary>
        /// Removal matches by delegate equality. RemoveListener must therefore get the same
        /// delegates, or method groups on the same target, that were added; a newly written lambda
        /// will not match.
        /// </summary>
        private static void SetListener(bool isAdd, UnityEvent unityEvent, UnityAction call)
        {
            if (call == null)
            {
                return;
            }
            if (isAdd)
            {
                unityEvent.AddListener(call);
            }
            else
            {
                unityEvent.RemoveListener(call);
            }
        }
    }
}
