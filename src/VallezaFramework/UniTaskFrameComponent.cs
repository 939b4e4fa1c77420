using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// Named timed tasks on UniTask: action runs every time seconds, count times, 0 meaning until
    /// the task is removed.
    /// </summary>
    public class UniTaskFrameComponent : MonoBehaviour
    {
        public static UniTaskFrameComponent Instance { get; private set; }

        // Each run holds a token under its name; replacing or removing the token stops that run.
        private readonly Dictionary<string, object> tasks = new Dictionary<string, object>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Adding a name that runs already replaces it. onStart runs at once and onComplete after
        /// the last of count runs; either may be null.
        /// </summary>
        public void AddTask(string name, float time, int count, Action onStart, Action onComplete, Action action)
        {
            var token = new object();
            tasks[name] = token;
            RunTask(name, token, time, count, onStart, onComplete, action);
        }

        public void RemoveTask(string name)
        {
            tasks.Remove(name);
        }

        private async void RunTask(string name, object token, float time, int count, Action onStart, Action onComplete, Action action)
        {
            onStart?.Invoke();
            for (var i = 0; count == 0 || i < count; i++)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(time));
                if (!IsRunning(name, token))
                {
                    return;
                }
                action();
            }
            if (IsRunning(name, token))
            {
                tasks.Remove(name);
            }
            onComplete?.Invoke();
        }

        private bool IsRunning(string name, object token)
        {
            return tasks.TryGetValue(name, out var current) && current == token;
        }
    }
}
