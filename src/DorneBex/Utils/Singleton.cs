/*
 * Gives each MonoBehaviour type T a lazily found shared instance, searched with FindObjectOfType
 * and then cached in a static field per T.
 */
using UnityEngine;

namespace DorneBex.Utils
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T g_Instance;

        public static T Instance
        {
            get
            {
                // Unity's == also treats a destroyed object as null, so a destroyed cached
                // instance causes a new search.
                if(g_Instance == null)
                {
                    g_Instance = FindObjectOfType<T>();
                }

                return g_Instance;
            }
        }
    }
}
