// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEventBase, UnityEvent and UnityEvent<T0>.
// The listeners added from code are not serialized, so a cloned object starts with none; the calls
// wired in the inspector (persistent calls: a target and its method's name, set by the engine driver)
// are, and a clone's call goes to the clone's target, as Unity keeps them on Instantiate. Persistent
// calls run before the listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes).Invoke(call.target, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> calls;

        List<UnityAction> Calls
        {
            get { return calls ?? (calls = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // Listeners added or removed by a listener take effect from the next Invoke.
        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> calls;

        List<UnityAction<T0>> Calls
        {
            get { return calls ?? (calls = new List<UnityAction<T0>>()); }
        }

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
