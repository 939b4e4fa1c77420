// Stand-in for UniTask (Cysharp.Threading.Tasks), not the package itself: UniTask.Delay is awaitable
// and resumes on StandInEngine's frame loop once that much game time has passed.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public readonly struct UniTask
    {
        private readonly long dueFrame;

        private UniTask(long dueFrame)
        {
            this.dueFrame = dueFrame;
        }

        public static UniTask Delay(TimeSpan delayTimeSpan)
        {
            return new UniTask(StandInEngine.DueFrame(delayTimeSpan.TotalSeconds));
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(dueFrame);
        }

        public readonly struct Awaiter : INotifyCompletion
        {
            private readonly long dueFrame;

            public Awaiter(long dueFrame)
            {
                this.dueFrame = dueFrame;
            }

            public bool IsCompleted => false;

            public void GetResult()
            {
            }

            public void OnCompleted(Action continuation)
            {
                StandInEngine.AddDelay(dueFrame, continuation);
            }
        }
    }
}
