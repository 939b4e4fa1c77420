using System;
using System.Linq;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// Base of the windows. InitView and InitListener run once, before the first Init; Init runs each
    /// time the window is shown and OnViewHide each time it is hidden. Windows are found in the
    /// scene by type.
    /// </summary>
    public abstract class BaseWindow : MonoBehaviour
    {
        private bool isInitView;

        private void Awake()
        {
            ListenerFrameComponent.Instance.AddListenerEvents(this);
        }

        private void OnDestroy()
        {
            ListenerFrameComponent.Instance.RemoveListenerEvents(this);
        }

        public abstract void Init();

        protected abstract void InitView();

        protected abstract void InitListener();

        public virtual void OnViewHide()
        {
        }

        /// <summary>
        /// Shows the window of that type; one that is shown already stays as it is.
        /// </summary>
        public void ShowView(Type type)
        {
            var window = FindObjectsOfType<BaseWindow>(true).FirstOrDefault(w => w.GetType() == type);
            if (window == null)
            {
                Debug.LogWarning("No window: " + type.Name);
                return;
            }
            if (window.gameObject.activeSelf)
            {
                return;
            }
            window.gameObject.SetActive(true);
            if (!window.isInitView)
            {
                window.isInitView = true;
                window.InitView();
                window.InitListener();
            }
            window.Init();
        }

        public void HideThisView()
        {
            gameObject.SetActive(false);
            OnViewHide();
        }

        /// <summary>
        /// Binds the child at path: the GameObject itself, or the component T on it.
        /// </summary>
        protected void BindUi<T>(ref T field, string path)
        {
            var child = transform.Find(path);
            if (child == null)
            {
                Debug.LogError(gameObject.name + " has no child " + path);
                return;
            }
            field = typeof(T) == typeof(GameObject) ? (T)(object)child.gameObject : child.GetComponent<T>();
        }

        protected void DisPlayObj(bool isShow, Component component)
        {
            component.gameObject.SetActive(isShow);
        }

        protected T GetEntity<T>(string name)
        {
            return EntityFrameComponent.Instance.GetEntity<T>(name);
        }
    }
}
