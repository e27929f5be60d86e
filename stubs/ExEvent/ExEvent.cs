// Replacement for the MiriZa.SDK.ExEvent event bus, written from its callers: an event raised with
// BaseEvent.InternalCall goes at once to every registered [ExEventHandler(typeof(E))] method.
// EventBehaviour registers its handlers in Awake and removes them in OnDestroy; handlers marked
// OnlyIfEnabled skip behaviours that are disabled; handlers of destroyed objects are dropped.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MiriZa.SDK.ExEvent
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ExEventHandler : Attribute
    {
        public ExEventHandler(Type eventType)
        {
            Event = eventType;
        }

        public Type Event { get; private set; }

        public bool OnlyIfEnabled { get; set; }
    }

    public abstract class BaseEvent
    {
        protected static void InternalCall(BaseEvent e)
        {
            EventDispatcher.Instance.Dispatch(e);
        }
    }

    public class EventDispatcher
    {
        class Handler
        {
            public bool onlyIfEnabled;
            public object target;
            public MethodInfo method;
        }

        static readonly EventDispatcher _instance = new EventDispatcher();
        readonly Dictionary<Type, List<Handler>> _handlers = new Dictionary<Type, List<Handler>>();

        public static EventDispatcher Instance
        {
            get { return _instance; }
        }

        public void RegisterMessageHandler(Type eventType, bool onlyIfEnabled, object target, MethodInfo method)
        {
            List<Handler> list;
            if (!_handlers.TryGetValue(eventType, out list))
                _handlers[eventType] = list = new List<Handler>();
            list.Add(new Handler { onlyIfEnabled = onlyIfEnabled, target = target, method = method });
        }

        internal void UnregisterMessageHandlers(object target)
        {
            foreach (List<Handler> list in _handlers.Values)
                list.RemoveAll(h => h.target == target);
        }

        internal void Dispatch(BaseEvent e)
        {
            List<Handler> list;
            if (!_handlers.TryGetValue(e.GetType(), out list))
                return;
            list.RemoveAll(h => h.target is UnityEngine.Object && (UnityEngine.Object)h.target == null);
            foreach (Handler h in list.ToArray())
            {
                Behaviour behaviour = h.target as Behaviour;
                if (h.onlyIfEnabled && behaviour != null && !behaviour.isActiveAndEnabled)
                    continue;
                try
                {
                    h.method.Invoke(h.method.IsStatic ? null : h.target, h.method.GetParameters().Length == 0 ? null : new object[] { e });
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException);
                }
            }
        }
    }

    public class EventBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
            for (Type t = GetType(); t != typeof(EventBehaviour); t = t.BaseType)
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    foreach (ExEventHandler attribute in method.GetCustomAttributes(typeof(ExEventHandler), true))
                        EventDispatcher.Instance.RegisterMessageHandler(attribute.Event, attribute.OnlyIfEnabled, this, method);
        }

        protected virtual void OnDestroy()
        {
            EventDispatcher.Instance.UnregisterMessageHandlers(this);
        }
    }
}
