// Plain stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with persistent and
// runtime listeners), UnityEngine.EventSystems (event data, handler interfaces, ExecuteEvents) and
// UnityEngine.SceneManagement (a placeholder type for the `using`).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent listeners stand for the ones a scene or prefab file holds: Instantiate copies them
    /// (re-targeted to the copy when their target is a component inside the copied tree). Runtime
    /// listeners (AddListener) are not copied. Invoke calls persistent listeners first.
    /// </summary>
    public abstract class UnityEventBase
    {
        sealed class Persistent
        {
            public Delegate call;
            public Action<Delegate, object> invoke;
        }

        readonly List<Persistent> persistent = new List<Persistent>();
        internal readonly List<Delegate> runtime = new List<Delegate>();

        /// <summary>A persistent call of a method without arguments (allowed on every event, as in Unity).</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call, (d, a) => ((UnityAction)d)());
        }

        /// <summary>A persistent call with a fixed argument (the scene's static argument).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            AddPersistent(call, (d, a) => ((UnityAction<T>)d)(argument));
        }

        internal void AddPersistent(Delegate call, Action<Delegate, object> invoke)
        {
            Persistent p = new Persistent();
            p.call = call;
            p.invoke = invoke;
            persistent.Add(p);
        }

        /// <summary>
        /// Called from outside script code (the start raising a UI event), an exception is recorded
        /// in Host.Errors as the event system does; called from script code, it reaches the caller.
        /// </summary>
        protected void InvokeAll(object arg, Action<Delegate> callRuntime)
        {
            if (Host.scriptDepth == 0)
            {
                Host.Guard(() => InvokeAll(arg, callRuntime));
                return;
            }
            foreach (Persistent p in persistent.ToArray())
                p.invoke(p.call, arg);
            foreach (Delegate d in runtime.ToArray())
                callRuntime(d);
        }

        internal UnityEventBase CopyFor(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Persistent p in persistent)
            {
                Delegate call = p.call;
                object target;
                if (call.Target is Object && map.TryGetValue(call.Target, out target))
                    call = Delegate.CreateDelegate(call.GetType(), target, call.Method);
                copy.AddPersistent(call, p.invoke);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            runtime.Add(call);
        }

        public void Invoke()
        {
            InvokeAll(null, d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            runtime.Add(call);
        }

        /// <summary>A persistent call that gets the event's value (the scene's dynamic argument).</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call, (d, a) => ((UnityAction<T0>)d)((T0)a));
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(arg0, d => ((UnityAction<T0>)d)(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only a type here: pointer events are raised by the start (ExecuteEvents or direct calls).</summary>
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public int clickCount;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>
    /// Sends an event to the handlers on an object as the event system does: only active, enabled
    /// components; an exception is recorded in Host.Errors and the other handlers still run.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown((PointerEventData)d); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp((PointerEventData)d); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick((PointerEventData)d); } }
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter((PointerEventData)d); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit((PointerEventData)d); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag((PointerEventData)d); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag((PointerEventData)d); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag((PointerEventData)d); } }
        public static EventFunction<IDropHandler> dropHandler { get { return (h, d) => h.OnDrop((PointerEventData)d); } }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
                Host.Guard(() => functor(h, eventData));
            return handlers.Count > 0;
        }

        /// <summary>Sends to the first object from root up its parents that has a handler; returns it (or null).</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, functor))
                    return t.gameObject;
            return null;
        }

        static List<T> Handlers<T>(GameObject go)
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return list;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (c is T && !c.destroyed && (b == null || b.enabled))
                    list.Add((T)(object)c);
            }
            return list;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Placeholder: the scripts import the namespace but load no scenes.</summary>
    public static class SceneManager
    {
    }
}
