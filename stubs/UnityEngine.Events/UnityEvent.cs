// Stand-in for UnityEngine.Events (Unity can't run here): a UnityEvent holds the persistent calls wired in the data (target, method, argument) and the listeners added in code; Invoke calls the first, then the second.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method = "";
        public object argument;

        internal void Invoke(object[] in_Args)
        {
            if (Object.IsNull(target) || string.IsNullOrEmpty(method))
                return;
            foreach (MethodInfo m in Messages.Find(target.GetType(), method))
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args;
                if (ps.Length == 0)
                    args = new object[0];
                else if (ps.Length == 1 && argument != null)
                    args = new[] { ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, argument.ToString()) : Convert.ChangeType(argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                else if (ps.Length == in_Args.Length)
                    args = in_Args;
                else
                    continue;
                Messages.Invoke(target, m, args);
                return;
            }
            Debug.LogError("UnityEvent: " + target.GetType().Name + " has no method " + method);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized]
        internal List<Delegate> m_Listeners = new List<Delegate>();

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].method; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }

        public void RemoveAllListeners() { Listeners.Clear(); }

        internal List<Delegate> Listeners
        {
            get
            {
                if (m_Listeners == null)
                    m_Listeners = new List<Delegate>();
                return m_Listeners;
            }
        }

        protected void InvokeAll(object[] in_Args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                call.Invoke(in_Args);
            // Listeners run through DynamicInvoke, so an exception that one throws arrives wrapped
            // in a TargetInvocationException, unlike Unity, which calls the delegate directly.
            foreach (Delegate d in Listeners.ToArray())
                d.DynamicInvoke(in_Args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        /// <summary>
        /// List.Remove drops only the first equal delegate, so a listener added twice needs two
        /// removals here, unlike Unity, which removes every matching call at once.
        /// </summary>
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
}
