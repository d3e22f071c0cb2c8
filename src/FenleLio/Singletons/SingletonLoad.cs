/*
 * A component with one instance for the whole session, made from the prefab in Resources named
 * after the type (for example Resources/CanvasController). Instance returns the live one, or finds
 * one in the loaded objects, or else instantiates the prefab. It is kept across scene loads.
 */
using UnityEngine;

namespace FenleLio.Singletons
{
    public class SingletonLoad<T> : MonoBehaviour where T : MonoBehaviour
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
                    {
                        GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
                        if (prefab == null)
                        {
                            Debug.LogError("No prefab " + typeof(T).Name + " in Resources");
                            return null;
                        }
                        GameObject go = Instantiate(prefab);
                        go.name = typeof(T).Name;
                        instance = go.GetComponent<T>();
                    }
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
