/*
 * A ScriptableObject with one instance: the asset in Resources named after the type (for example
 * Resources/Localizer), loaded on first use.
 */
using UnityEngine;

namespace FenleLio.Singletons
{
    public class SingletonAsset<T> : ScriptableObject where T : ScriptableObject
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                    if (instance == null)
                        Debug.LogError("No asset " + typeof(T).Name + " in Resources");
                }
                return instance;
            }
        }
    }
}
