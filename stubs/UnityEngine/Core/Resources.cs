// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): assets read from <AppContext.BaseDirectory>/Resources/<path>.json.
// A ScriptableObject asset is the JSON of its fields; a prefab is {"ComponentTypeName": {fields}, ...}, kept as an inactive
// template outside every scene; art (Sprite, AudioClip, Material...) without a file is a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        /// <summary>
        /// The bytes are the UTF-8 encoding of the text here, while Unity returns the raw bytes of
        /// the source file, which may not be text.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> componentTypes;

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (cache.TryGetValue(path, out Object asset) || cache.TryGetValue(path + "|" + type.FullName, out asset))
            {
                Object found = Pick(asset, type);
                if (!(found is null)) return found;
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Path.Combine(dir, path + ".json");
            bool wantsObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (type == typeof(TextAsset))
            {
                string txt = Path.Combine(dir, path + ".txt");
                string source = File.Exists(txt) ? txt : File.Exists(file) ? file : null;
                return source == null ? null : cache[path + "|" + type.FullName] = new TextAsset(File.ReadAllText(source)) { name = Path.GetFileName(path) };
            }
            if (File.Exists(file))
            {
                JToken json = JToken.Parse(File.ReadAllText(file));
                if (wantsObject || (type == typeof(Object) && json is JObject o && o.Count > 0 && ComponentType(((JProperty)o.First).Name) != null))
                    return Pick(Prefab(path, (JObject)json), type);
                if (type.IsAbstract || type == typeof(Object) || !typeof(Object).IsAssignableFrom(type)) return null;
                Object loaded = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.New(type) : (Object)Serial.Create(type);
                loaded.name = Path.GetFileName(path);
                cache[path] = loaded;
                Serial.Populate(json, loaded);
                if (loaded is ScriptableObject) { Serial.InitDefaults(loaded, 0); Engine.Send(loaded, "Awake"); Engine.Send(loaded, "OnEnable"); }
                return loaded;
            }
            if (wantsObject || type.IsAbstract || type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            // Art and other engine assets: a blank placeholder named after the path.
            var art = (Object)Serial.Create(type);
            art.name = Path.GetFileName(path);
            return cache[path + "|" + type.FullName] = art;
        }

        static Object Pick(Object asset, Type type)
        {
            if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static GameObject Prefab(string path, JObject json)
        {
            var root = new GameObject(Path.GetFileName(path)) { asset = true };
            cache[path] = root;
            var made = new List<Component>();
            foreach (JProperty p in json.Properties())
            {
                Type t = ComponentType(p.Name);
                if (t == null) { Debug.LogError("Resources: unknown component type '" + p.Name + "' in " + path); continue; }
                Component c = typeof(Transform).IsAssignableFrom(t) ? root.transform : root.AddRaw(t);
                if (c is null) continue;
                Transform outer = Serial.owner;
                Serial.owner = root.transform;
                if (p.Value is JObject) Serial.Populate(p.Value, c);
                Serial.owner = outer;
                if (!(c is Transform)) made.Add(c);
            }
            foreach (Component c in made) Serial.Fill(c);
            return root;
        }

        internal static Type ComponentType(string name)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                if (componentTypes == null || pass == 1)
                {
                    componentTypes = new Dictionary<string, Type>();
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (Type t in types)
                            if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                            {
                                componentTypes[t.FullName.Replace('+', '.')] = t;
                                if (!componentTypes.ContainsKey(t.Name)) componentTypes[t.Name] = t;
                            }
                    }
                }
                if (componentTypes.TryGetValue(name, out Type found)) return found;
            }
            return null;
        }

        /// <summary>
        /// The operation is already finished when it is returned, and nothing is freed, not even
        /// the cache, while Unity unloads unreferenced assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        internal static void Reset() { cache.Clear(); }
    }
}
