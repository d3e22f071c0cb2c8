/*
 * A component with one instance for the whole session. Instance returns the live one, or finds
 * one in the loaded objects, or else creates a GameObject named after the type that holds it.
 * The first instance to wake becomes Instance and is kept across scene loads.
 */
using UnityEngine;

namespace FenleLio.Singletons
{
    public class SingletonCreate<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        public virtual void Awake()
        {
            if (instance == null)
                instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
