/*
 * Base for the scene's logic MonoBehaviours: Awake registers the component with
 * ListenerFrameComponent.Instance, Start calls the subclass's StartComponent, and OnDestroy calls
 * EndComponent and then unregisters. The protected helpers forward to the EntityFrameComponent and
 * UniTaskFrameComponent singletons, so these need their Instance set before they are used.
 */
using System;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// Base of the scene's logic components. StartComponent runs when the scene has loaded and
    /// EndComponent when it ends; the helpers hand on to the frame components.
    /// </summary>
    public abstract class SceneComponent : MonoBehaviour
    {
        private void Awake()
        {
            ListenerFrameComponent.Instance.AddListenerEvents(this);
        }

        private void Start()
        {
            StartComponent();
        }

        private void OnDestroy()
        {
            // EndComponent runs first, while the component is still registered with the listener
            // hub.
            EndComponent();
            ListenerFrameComponent.Instance.RemoveListenerEvents(this);
        }

        public abstract void StartComponent();

        public virtual void EndComponent()
        {
        }

        protected T GetEntity<T>(string name)
        {
            return EntityFrameComponent.Instance.GetEntity<T>(name);
        }

        protected void DisplayEntity(bool isShow, params string[] names)
        {
            EntityFrameComponent.Instance.DisplayEntity(isShow, names);
        }

        protected bool GetEntityState(string name)
        {
            return EntityFrameComponent.Instance.GetEntityState(name);
        }

        protected void AddTask(string name, float time, int count, Action onStart, Action onComplete, Action action)
        {
            UniTaskFrameComponent.Instance.AddTask(name, time, count, onStart, onComplete, action);
        }

        /// <summary>
        /// Removing a task stops its later runs, and RunTask then returns early, so the removed
        /// task's onComplete is never called.
        /// </summary>
        protected void DeleteTask(string name)
        {
            UniTaskFrameComponent.Instance.RemoveTask(name);
        }
    }
}
