// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents that keep and call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<Delegate> m_Calls = new List<Delegate>();

        protected void Add(Delegate call) => m_Calls.Add(call);
        protected void Remove(Delegate call) => m_Calls.RemoveAll(c => c.Equals(call));
        // Listeners added or removed while the event runs take effect from the next Invoke, as in Unity.
        protected Delegate[] Calls() => m_Calls.ToArray();

        public void RemoveAllListeners() => m_Calls.Clear();

        // Object.Instantiate's hook: a clone gets its own copy of the listener list.
        internal object CloneForInstantiate()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.m_Calls = new List<Delegate>(m_Calls);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke()
        {
            foreach (UnityAction call in Calls()) call();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls()) call(arg0);
        }
    }
}
