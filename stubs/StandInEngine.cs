// Stand-in for the engine's own part, the player loop; not a Unity API. One call advances game
// time by whole frames of 1/60 s. Each frame runs Awake (on first activation, which SetActive(true)
// also does at once), Start (once, before the first Update) and Update of the active, enabled MonoBehaviours, then the coroutine steps, the
// tweens and the UniTask delays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandInEngine
    {
        public const int FramesPerSecond = 60;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(object target, Action<float> apply, Func<bool> step)> tweens = new List<(object, Action<float>, Func<bool>)>();
        private static readonly List<(long dueFrame, Action continuation)> delays = new List<(long, Action)>();

        /// <summary>The clips played so far, oldest first: the stand-in for a sound device.</summary>
        public static readonly List<string> PlayedSounds = new List<string>();

        public static long Frame { get; private set; }

        /// <summary>Runs the whole frames that make up this much game time, one at the least.</summary>
        public static void Advance(float seconds)
        {
            for (var i = Math.Max(1, Math.Round(seconds * FramesPerSecond)); i > 0; i--)
            {
                RunFrame();
            }
        }

        /// <summary>Ends the scene: every object is destroyed, newest first, and all that waits is dropped.</summary>
        public static void ClearScene()
        {
            foreach (var gameObject in Enumerable.Reverse(Objects.ToList()))
            {
                Destroy(gameObject);
            }
            coroutines.Clear();
            tweens.Clear();
            delays.Clear();
            PlayedSounds.Clear();
            Frame = 0;
        }

        /// <summary>The first frame at or past this much game time from now, the next one at the soonest.</summary>
        internal static long DueFrame(double seconds)
        {
            return Frame + Math.Max(1, (long)Math.Ceiling(seconds * FramesPerSecond - 0.001));
        }

        internal static void AddDelay(long dueFrame, Action continuation)
        {
            delays.Add((dueFrame, continuation));
        }

        /// <summary>apply gets the share of the duration gone by, from just above 0 to exactly 1.</summary>
        internal static void AddTween(object target, float duration, Action<float> apply)
        {
            var startFrame = Frame;
            tweens.Add((target, apply, () =>
            {
                var share = Math.Min(1, (Frame - startFrame) / ((double)duration * FramesPerSecond));
                apply((float)share);
                return share >= 1;
            }));
        }

        /// <summary>Drops the target's tweens, oldest first; with complete each lands on its end value first.</summary>
        internal static int KillTweens(object target, bool complete)
        {
            var killed = tweens.Where(t => t.target == target).ToList();
            foreach (var tween in killed)
            {
                if (complete)
                {
                    tween.apply(1);
                }
                tweens.Remove(tween);
            }
            return killed.Count;
        }

        internal static Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Destroy(GameObject gameObject)
        {
            for (var i = gameObject.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(gameObject.transform.GetChild(i).gameObject);
            }
            if (!Objects.Remove(gameObject))
            {
                return;
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Call(behaviour, "OnDestroy");
            }
        }

        internal static void Awaken(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            for (var i = 0; i < gameObject.transform.childCount; i++)
            {
                Awaken(gameObject.transform.GetChild(i).gameObject);
            }
        }

        private static void RunFrame()
        {
            Frame++;
            foreach (var root in Objects.Where(o => o.transform.parent == null).ToList())
            {
                Awaken(root);
            }
            var behaviours = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.enabled))
            {
                Call(behaviour, "Update");
            }

            foreach (var coroutine in coroutines.Where(c => c.dueFrame <= Frame).ToList())
            {
                Step(coroutine);
            }
            coroutines.RemoveAll(c => c.stopped);

            foreach (var tween in tweens.ToList())
            {
                if (tween.step())
                {
                    tweens.Remove(tween);
                }
            }

            var due = delays.Where(d => d.dueFrame <= Frame).ToList();
            delays.RemoveAll(d => d.dueFrame <= Frame);
            foreach (var delay in due)
            {
                delay.continuation();
            }
        }

        private static void Step(Coroutine coroutine)
        {
            if (coroutine.stopped)
            {
                return;
            }
            if (!coroutine.routine.MoveNext())
            {
                coroutine.stopped = true;
                return;
            }
            coroutine.dueFrame = coroutine.routine.Current is WaitForSeconds wait ? DueFrame(wait.seconds) : Frame + 1;
        }

        /// <summary>Calls a message method such as Awake, private ones and those of base classes too.</summary>
        private static void Call(MonoBehaviour behaviour, string message)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    ((Action)method.CreateDelegate(typeof(Action), behaviour))();
                    return;
                }
            }
        }
    }
}
