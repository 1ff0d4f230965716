/*
 * Keeps one static instance for each type argument T, shared by all callers; GetInstance returns
 * null until SetInstance stores one.
 */
using UnityEngine;

namespace RalteRix.Singletons
{
    public class SingletonTemplate<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T GetInstance()
        {
            return s_Instance;
        }

        public void SetInstance(T t)
        {
            // Only the first non-null instance passed in is kept; later calls leave it unchanged.
            if (s_Instance == null)
            {
                s_Instance = t;
            }
        }

        public virtual void Init() { }

        public virtual void Release() { }
    }
}
