// Stand-in for DOTween (DG.Tweening), not the package itself: the two shortcuts this project calls.
// Each moves the value frame by frame on StandInEngine's loop and lands exactly on the end value.
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode
    {
        LocalAxisAdd
    }

    public static class ShortcutExtensions
    {
        /// <summary>With LocalAxisAdd the angles are added to the local rotation over the duration.</summary>
        public static void DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var start = target.localEulerAngles;
            StandInEngine.AddTween(duration, share => target.localEulerAngles = share < 1 ? start + endValue * share : start + endValue);
        }

        public static void DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            var start = target.localPosition.y;
            StandInEngine.AddTween(duration, share =>
            {
                var position = target.localPosition;
                position.y = share < 1 ? start + (endValue - start) * share : endValue;
                target.localPosition = position;
            });
        }
    }
}
