// Stand-in for the Mixed Reality Toolkit's UI and Utilities types, not the toolkit itself: only the
// members this project calls. There is no headset: the input side (the example, a test) sets
// HasFocus and IsTouching and invokes the events, as the hands would.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Microsoft.MixedReality.Toolkit.UI
{
    public class Interactable : MonoBehaviour
    {
        private bool hasFocus;

        public UnityEvent OnClick = new UnityEvent();

        public List<InteractableEvent> InteractableEvents = new List<InteractableEvent>();

        /// <summary>A change of focus reaches the focus receivers' OnFocusOn or OnFocusOff.</summary>
        public bool HasFocus
        {
            get => hasFocus;
            set
            {
                if (hasFocus == value)
                {
                    return;
                }
                hasFocus = value;
                foreach (var receiver in InteractableEvents.Select(e => e.Receiver).OfType<InteractableOnFocusReceiver>())
                {
                    (value ? receiver.OnFocusOn : receiver.OnFocusOff).Invoke();
                }
            }
        }
    }

    public class InteractableEvent
    {
        public ReceiverBase Receiver;
    }

    public abstract class ReceiverBase
    {
    }

    public class InteractableOnPressReceiver : ReceiverBase
    {
        public UnityEvent OnPress = new UnityEvent();

        public UnityEvent OnRelease = new UnityEvent();
    }

    public class InteractableOnTouchReceiver : ReceiverBase
    {
        public UnityEvent OnTouchStart = new UnityEvent();
    }

    public class InteractableOnFocusReceiver : ReceiverBase
    {
        public UnityEvent OnFocusOn = new UnityEvent();

        public UnityEvent OnFocusOff = new UnityEvent();
    }

    public class PressableButtonHoloLens2 : MonoBehaviour
    {
        public UnityEvent ButtonPressed = new UnityEvent();

        public UnityEvent ButtonReleased = new UnityEvent();

        public bool IsTouching { get; set; }
    }

    public class BoundingBox : MonoBehaviour
    {
    }
}

namespace Microsoft.MixedReality.Toolkit.Utilities
{
    public class MeshOutline : MonoBehaviour
    {
    }
}
