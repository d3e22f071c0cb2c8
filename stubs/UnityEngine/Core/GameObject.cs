// Stand-in for the Unity engine (UnityEngine.GameObject): components, activation, hierarchy search and Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool asset;          // a loaded prefab: a template outside every scene, never live
        internal int sceneHandle;
        readonly Transform transformField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = Engine.building?.handle ?? SceneManager.ActiveHandle;
            // Every GameObject gets a RectTransform here, while Unity gives a plain GameObject a
            // Transform and only UI objects a RectTransform.
            transformField = new RectTransform { go = this };
            components.Add(transformField);
            Engine.objects.Add(this);
            Engine.components.Add(transformField);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in its tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Scene scene { get { return new Scene(RootScene); } }

        internal GameObject Root { get { Transform t = transformField; while (t.parentT != null) t = t.parentT; return t.go; } }
        internal int RootScene { get { GameObject r = Root; return r.asset ? 0 : r.sceneHandle; } }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; ; t = t.parentT)
                {
                    if (!t.go.activeSelfField) return false;
                    if (t.parentT == null) return !t.go.asset;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfField = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            if (after) Engine.Activate(this); else Engine.Deactivate(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transformField;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (Find(r.m_Type0) is null) AddComponent(r.m_Type0);
            Component c = AddRaw(componentType);
            if (c is null) return null;
            Serial.Fill(c);
            Engine.Attached(c);
            return c;
        }

        // Constructs and attaches without placeholders or lifecycle (Resources fills a prefab's fields first).
        internal Component AddRaw(Type componentType)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: '" + componentType.Name + "' is not a concrete component type.");
                return null;
            }
            var c = Serial.Create(componentType) as Component;
            if (c is null) return null;
            c.go = this;
            components.Add(c);
            return c;
        }

        internal Component Find(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        internal void FindAll(Type t, List<Component> into)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) into.Add(c);
        }

        internal Component FindInChildren(Type t, bool includeInactive)
        {
            Component c = includeInactive || activeInHierarchy ? Find(t) : null;
            for (int i = 0; c is null && i < transformField.children.Count; i++) c = transformField.children[i].go.FindInChildren(t, includeInactive);
            return c;
        }

        internal void FindAllInChildren(Type t, bool includeInactive, List<Component> into)
        {
            if (includeInactive || activeInHierarchy) FindAll(t, into);
            foreach (Transform child in transformField.children) child.go.FindAllInChildren(t, includeInactive, into);
        }

        internal Component FindInParent(Type t, bool includeInactive)
        {
            for (Transform p = transformField; p != null; p = p.parentT)
            {
                Component c = includeInactive || p.go.activeInHierarchy ? p.go.Find(t) : null;
                if (!(c is null)) return c;
            }
            return null;
        }

        internal static T[] Cast<T>(List<Component> list) { return list.ConvertAll(c => (T)(object)c).ToArray(); }

        public T GetComponent<T>() { return (T)(object)Find(typeof(T)); }
        public Component GetComponent(Type type) { return Find(type); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<Component>(); FindAll(typeof(T), l); return Cast<T>(l); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)FindInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return FindInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<Component>(); FindAllInChildren(typeof(T), includeInactive, l); return Cast<T>(l); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { var l = new List<Component>(); FindAllInChildren(type, includeInactive, l); return l.ToArray(); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return (T)(object)FindInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive = false) { return FindInParent(type, includeInactive); }

        // ---- find (active objects only) ----
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Engine.objects)
                    if (!g.destroyed && g.transformField.parentT == null && g.name == parts[0] && g.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? g.transformField.Find(parts[1]) : g.transformField;
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (GameObject g in Engine.objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
