/*
 * A component with one instance per scene. Each one registers itself as Instance when it wakes,
 * so the latest scene's object wins; when the registered one is gone, Instance looks for another
 * in the loaded objects and is null when there is none.
 */
using UnityEngine;

namespace FenleLio.Singletons
{
    public class SingletonScene<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<T>();
                return instance;
            }
        }

        public virtual void Awake()
        {
            instance = this as T;
        }
    }
}
