// Stand-in for Unity's message dispatch (Unity can't run here): finds a message method by name on the most-derived class, private or public, and logs an exception instead of stopping the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> g_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        // All overloads of the named instance method, most-derived class first.
        internal static MethodInfo[] Find(Type in_Type, string in_Name)
        {
            MethodInfo[] result;
            if (g_Cache.TryGetValue((in_Type, in_Name), out result))
                return result;
            List<MethodInfo> found = new List<MethodInfo>();
            for (Type t = in_Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == in_Name && !m.IsGenericMethodDefinition && !found.Exists(f => SameSignature(f, m)))
                        found.Add(m);
                }
                if (found.Count > 0)
                    break;
            }
            result = found.ToArray();
            g_Cache[(in_Type, in_Name)] = result;
            return result;
        }

        private static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            if (pa.Length != pb.Length)
                return false;
            for (int i = 0; i < pa.Length; ++i)
            {
                if (pa[i].ParameterType != pb[i].ParameterType)
                    return false;
            }
            return true;
        }

        internal static bool Has(Object in_Target, string in_Name) { return Find(in_Target.GetType(), in_Name).Length > 0; }

        // Sends an engine message; an IEnumerator result (Start, OnLevelWasLoaded...) runs as a coroutine.
        internal static bool Send(Object in_Target, string in_Name, params object[] in_Args)
        {
            MethodInfo[] methods = Find(in_Target.GetType(), in_Name);
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args;
                if (ps.Length == in_Args.Length)
                    args = in_Args;
                else if (ps.Length == 0)
                    args = new object[0];
                else
                    continue;
                Invoke(in_Target, m, args);
                return true;
            }
            return false;
        }

        // SendMessage: one optional argument, matched by type; a method without parameters takes any call.
        internal static bool SendWithArgument(Component in_Target, string in_Name, object in_Value)
        {
            MethodInfo[] methods = Find(in_Target.GetType(), in_Name);
            MethodInfo noArgs = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (in_Value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(in_Value)))
                {
                    Invoke(in_Target, m, new[] { in_Value });
                    return true;
                }
                if (ps.Length == 0)
                    noArgs = m;
            }
            if (noArgs != null)
            {
                Invoke(in_Target, noArgs, new object[0]);
                return true;
            }
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && in_Value != null)
                {
                    try
                    {
                        object converted = Convert.ChangeType(in_Value, ps[0].ParameterType);
                        Invoke(in_Target, m, new[] { converted });
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }

        internal static object Call(Object in_Target, string in_Name, object[] in_Args)
        {
            foreach (MethodInfo m in Find(in_Target.GetType(), in_Name))
            {
                if (m.GetParameters().Length == in_Args.Length)
                    return m.Invoke(in_Target, in_Args);
            }
            Debug.LogError("Method " + in_Name + " not found on " + in_Target.GetType().Name);
            return null;
        }

        internal static void Invoke(Object in_Target, MethodInfo in_Method, object[] in_Args)
        {
            try
            {
                object result = in_Method.Invoke(in_Target, in_Args);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mb = in_Target as MonoBehaviour;
                if (routine != null && mb != null && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy)
                    Coroutines.Start(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
