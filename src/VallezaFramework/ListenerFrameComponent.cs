/*
 * A registry that lets components and windows call one another by class and method name without
 * holding references. Registration turns each marked method into a delegate stored under
 * "TypeName.MethodName". The nested proxy classes rebuild the same key with nameof and cast the
 * stored delegate back to a matching Action or Func. Instance is set in Awake, so the hub must
 * awaken before anything registers with it or calls through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// The event hub. Each SceneComponent and BaseWindow registers its [AddListenerEvent] methods
    /// under "ClassName.MethodName" when it awakens and drops them when destroyed. Other code calls
    /// them through the field named after the class, such as normalRun.
    /// </summary>
    public class ListenerFrameComponent : MonoBehaviour
    {
        public static ListenerFrameComponent Instance { get; private set; }

        /// <summary>
        /// One delegate per key: a later owner of the same class, or an overload with the same
        /// method name, replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

        /// <summary>
        /// These are proxies, not the scene objects: each of their methods looks up and invokes the
        /// registered delegate on every call.
        /// </summary>
        public NormalRun normalRun = new NormalRun();
        public NormalRunSceneComponent normalRunSceneComponent = new NormalRunSceneComponent();
        public EnvMoveSceneComponent envMoveSceneComponent = new EnvMoveSceneComponent();
        public ButtonAudioSceneComponent buttonAudioSceneComponent = new ButtonAudioSceneComponent();
        public ModelSelect modelSelect = new ModelSelect();

        private void Awake()
        {
            Instance = this;
        }

        public void AddListenerEvents(object owner)
        {
            foreach (var method in ListenerEvents(owner))
            {
                // Parameter types come first and the return type last. Expression.GetDelegateType
                // then yields an Action when the return is void and a Func otherwise, so
                // SetXinChunValue(float) becomes Action<float> and GetOperationModel() becomes
                // Func<OperationModel>.
                var types = method.GetParameters().Select(p => p.ParameterType).Append(method.ReturnType).ToArray();
                // The key uses the runtime type's name, so a subclass registers under its own
                // name, not its base class's.
                events[owner.GetType().Name + "." + method.Name] = method.CreateDelegate(Expression.GetDelegateType(types), owner);
            }
        }

        public void RemoveListenerEvents(object owner)
        {
            foreach (var method in ListenerEvents(owner))
            {
                var key = owner.GetType().Name + "." + method.Name;
                // Only the owner's own delegate is removed. Destroying an older object therefore
                // does not drop the entry that a newer object of the same class has since written.
                if (events.TryGetValue(key, out var handler) && handler.Target == owner)
                {
                    events.Remove(key);
                }
            }
        }

        private static IEnumerable<MethodInfo> ListenerEvents(object owner)
        {
            // GetMethods with NonPublic returns the type's own private methods but not private
            // ones declared in base classes, so a marked private method in a base class is never
            // registered.
            return owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.IsDefined(typeof(AddListenerEventAttribute)));
        }

        /// <summary>
        /// The registered method, or null with a warning when nobody has registered it, so the
        /// caller gets the default.
        /// </summary>
        private static T Get<T>(string component, string method) where T : Delegate
        {
            // Reads Instance, so a call made before the hub's Awake throws instead of warning.
            if (Instance.events.TryGetValue(component + "." + method, out var handler))
            {
                // The cast throws if the proxy's delegate type does not match the registered
                // method's signature, for example when a parameter type changed on one side only.
                return (T)handler;
            }
            Debug.LogWarning("No listener event registered: " + component + "." + method);
            return null;
        }

        #region 监听事件

        /// <summary>
        /// Each nested class name must equal the registering class's type name, because nameof of
        /// the nested class builds the key.
        /// </summary>
        public class NormalRun
        {
            public void SetXinChunValue(float value)
            {
                Get<Action<float>>(nameof(NormalRun), nameof(SetXinChunValue))?.Invoke(value);
            }

            public void SetBenGanValue(float value)
            {
                Get<Action<float>>(nameof(NormalRun), nameof(SetBenGanValue))?.Invoke(value);
            }

            public void SetLiuSuanValue(float value)
            {
                Get<Action<float>>(nameof(NormalRun), nameof(SetLiuSuanValue))?.Invoke(value);
            }

            public void SetWenDuValue(float value)
            {
                Get<Action<float>>(nameof(NormalRun), nameof(SetWenDuValue))?.Invoke(value);
            }

            public void ShowSwitch(bool isShow)
            {
                Get<Action<bool>>(nameof(NormalRun), nameof(ShowSwitch))?.Invoke(isShow);
            }
        }

        public class NormalRunSceneComponent
        {
            public void OnInit()
            {
                Get<Action>(nameof(NormalRunSceneComponent), nameof(OnInit))?.Invoke();
            }

            public void StartRun(int index, bool isStart)
            {
                Get<Action<int, bool>>(nameof(NormalRunSceneComponent), nameof(StartRun))?.Invoke(index, isStart);
            }

            public void OnEnd()
            {
                Get<Action>(nameof(NormalRunSceneComponent), nameof(OnEnd))?.Invoke();
            }
        }

        public class EnvMoveSceneComponent
        {
            public void InitView()
            {
                Get<Action>(nameof(EnvMoveSceneComponent), nameof(InitView))?.Invoke();
            }

            public void SetEnvMoveData()
            {
                Get<Action>(nameof(EnvMoveSceneComponent), nameof(SetEnvMoveData))?.Invoke();
            }

            public void SaveEnvMoveData()
            {
                Get<Action>(nameof(EnvMoveSceneComponent), nameof(SaveEnvMoveData))?.Invoke();
            }

            public void SetScanQrCodePos(Vector3 pos)
            {
                Get<Action<Vector3>>(nameof(EnvMoveSceneComponent), nameof(SetScanQrCodePos))?.Invoke(pos);
            }

            public void AddListener()
            {
                Get<Action>(nameof(EnvMoveSceneComponent), nameof(AddListener))?.Invoke();
            }

            public void RemoveListener()
            {
                Get<Action>(nameof(EnvMoveSceneComponent), nameof(RemoveListener))?.Invoke();
            }
        }

        public class ButtonAudioSceneComponent
        {
            public void PlayButtonPressAudio()
            {
                Get<Action>(nameof(ButtonAudioSceneComponent), nameof(PlayButtonPressAudio))?.Invoke();
            }

            public void PlayButtonUnpressAudio()
            {
                Get<Action>(nameof(ButtonAudioSceneComponent), nameof(PlayButtonUnpressAudio))?.Invoke();
            }
        }

        public class ModelSelect
        {
            public OperationModel GetOperationModel()
            {
                var handler = Get<Func<OperationModel>>(nameof(ModelSelect), nameof(GetOperationModel));
                // With no handler this returns the enum's default, OperationModel.None.
                return handler == null ? default : handler();
            }
        }

        #endregion
    }
}
