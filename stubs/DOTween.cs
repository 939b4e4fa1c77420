// Stand-in for DOTween (DG.Tweening), not the package itself: the shortcuts this project calls.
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
            StandInEngine.AddTween(target, duration, share => target.localEulerAngles = share < 1 ? start + endValue * share : start + endValue);
        }

        public static void DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            var start = target.localPosition.y;
            StandInEngine.AddTween(target, duration, share =>
            {
                var position = target.localPosition;
                position.y = share < 1 ? start + (endValue - start) * share : endValue;
                target.localPosition = position;
            });
        }

        /// <summary>Kills the tweens on target; with complete they first jump to their end values.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return StandInEngine.KillTweens(target, complete);
        }
    }
}
