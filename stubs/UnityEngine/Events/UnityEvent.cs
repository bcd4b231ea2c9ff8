// Stand-in for UnityEngine.Events: UnityAction and UnityEvent (runtime listeners and inspector-wired persistent calls).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>An inspector-wired call: target.method(arg), found by reflection when invoked.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>Stand-in only: what wiring target.method(arg) in the inspector does; it is cloned with the target remapped.</summary>
        public void AddPersistentListener(Object target, string method, object arg = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = arg });
        }

        /// <summary>Persistent calls first, then runtime listeners, as in Unity.</summary>
        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null)
                    continue;
                // Arity comes from whether the argument is null, so a one-parameter method wired
                // with a null argument is not found here, whereas Unity picks the method by the
                // listener mode it stores with the call.
                int count = call.argument == null ? 0 : 1;
                MethodInfo m = null;
                for (var t = call.target.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == call.method && x.GetParameters().Length == count)
                            m = x;
                if (m == null)
                    throw new MissingMethodException(call.target.GetType().Name, call.method);
                try
                {
                    m.Invoke(call.target, count == 0 ? null : new[] { call.argument });
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}
