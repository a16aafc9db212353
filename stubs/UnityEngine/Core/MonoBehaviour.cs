// Stand-in for UnityEngine.MonoBehaviour (Unity can't run here): coroutines, Invoke by method name, print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.InvokeEntry> m_Invokes = new List<Engine.InvokeEntry>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Messages.Call(this, methodName, value == null ? new object[0] : new[] { value });
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
                return null;
            Coroutine co = StartCoroutine(routine);
            if (co != null)
                co.m_MethodName = methodName;
            return co;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                if (co.m_Routine == routine)
                    co.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                if (co.m_MethodName == methodName)
                    co.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                co.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Engine.InvokeEntry { method = methodName, time = Time.g_Time + time, repeatRate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // Any repeat rate is stored here, but Unity throws a UnityException for a rate of
            // 0.00001 or less.
            m_Invokes.Add(new Engine.InvokeEntry { method = methodName, time = Time.g_Time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke() { m_Invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.method == methodName); }

        public bool IsInvoking() { return m_Invokes.Count > 0; }

        public bool IsInvoking(string methodName) { return m_Invokes.Any(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
