// Stand-in for Unity's coroutines and yield instructions (Unity can't run here): the scheduler resumes each routine at the point of the frame its yield asks for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal object m_Waiting;        // what the routine waits on
        internal double m_WaitUntil;
        internal int m_WaitFrame;
        internal bool m_Done;
        internal Coroutine m_Parent;      // resumed when this one ends

        internal void Stop()
        {
            if (m_Done)
                return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            Coroutines.g_All.Remove(this);
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitTime;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            m_WaitTime = -1f;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitTime < 0f)
                    m_WaitTime = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_WaitTime)
                    return true;
                m_WaitTime = -1f;
                return false;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> g_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour in_Owner, IEnumerator in_Routine, Coroutine in_Parent)
        {
            Coroutine co = new Coroutine { m_Owner = in_Owner, m_Routine = in_Routine, m_Parent = in_Parent };
            in_Owner.m_Coroutines.Add(co);
            g_All.Add(co);
            Step(co);
            return co;
        }

        // Runs the routine up to its next yield; returns when it waits or ends.
        internal static void Step(Coroutine co)
        {
            if (co.m_Done)
                return;
            co.m_Waiting = null;
            bool more;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_Done)
                return;
            if (!more)
            {
                Finish(co);
                return;
            }
            object current = co.m_Routine.Current;
            co.m_Waiting = current;
            co.m_WaitFrame = Time.frameCount;
            if (current is WaitForSeconds)
            {
                co.m_WaitUntil = Time.g_Time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is IEnumerator && !(current is CustomYieldInstruction))
            {
                Coroutine child = Start(co.m_Owner, (IEnumerator)current, co);
                co.m_Waiting = child;
            }
            else if (current is Coroutine && ((Coroutine)current).m_Parent == null)
            {
                // yield return StartCoroutine(...): the started routine resumes this one when it ends
                ((Coroutine)current).m_Parent = co;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.Stop();
            // When a coroutine ends, only the routine recorded as its parent is stepped at once.
            // Any other routine that yielded the same coroutine resumes in Run's next Update pass
            // after it ends. Unity reports an error when a second coroutine waits on a coroutine
            // that already has a waiter.
            if (co.m_Parent != null && !co.m_Parent.m_Done && co.m_Parent.m_Waiting == co)
                Step(co.m_Parent);
        }

        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        // Resumes the routines whose wait is over at this point of the frame.
        internal static void Run(Phase in_Phase)
        {
            foreach (Coroutine co in g_All.ToArray())
            {
                if (co.m_Done || !co.m_Owner.m_GameObject.activeInHierarchy)
                    continue;
                object w = co.m_Waiting;
                bool resume;
                if (w is WaitForEndOfFrame)
                    resume = in_Phase == Phase.EndOfFrame;
                else if (w is WaitForFixedUpdate)
                    resume = in_Phase == Phase.FixedUpdate;
                else if (in_Phase != Phase.Update || Time.frameCount <= co.m_WaitFrame)
                    resume = false;
                else if (w is WaitForSeconds)
                    resume = Time.g_Time >= co.m_WaitUntil;
                else if (w is CustomYieldInstruction)
                    resume = !((CustomYieldInstruction)w).keepWaiting;
                else if (w is Coroutine)
                    resume = ((Coroutine)w).m_Done;   // a running child resumes its parent when it ends
                else if (w is AsyncOperation)
                    resume = ((AsyncOperation)w).isDone;
                else
                    resume = true;
                if (resume)
                    Step(co);
            }
        }

        // A destroyed or deactivated behaviour loses its coroutines.
        internal static void StopAll(MonoBehaviour in_Owner)
        {
            foreach (Coroutine co in in_Owner.m_Coroutines.ToArray())
                co.Stop();
        }
    }
}
