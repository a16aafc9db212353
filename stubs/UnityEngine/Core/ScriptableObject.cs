// Stand-in for UnityEngine.ScriptableObject (Unity can't run here): data assets loaded from JSON or made by CreateInstance, with Awake and OnEnable sent on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(string className) { return CreateInstance(Serializer.FindType(className)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Awaken(so);
            return so;
        }

        internal static void Awaken(ScriptableObject in_Object)
        {
            Engine.g_ScriptableObjects.Add(in_Object);
            Messages.Send(in_Object, "Awake");
            Messages.Send(in_Object, "OnEnable");
        }

        public void SetDirty() { }
    }
}
