// Stand-in for the Unity engine (UnityEngine): Object (identity, destroyed-equals-null, Instantiate as a deep copy,
// Destroy, Find) and ScriptableObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Ids are handed out on the first call, counting up from 1, while Unity assigns each
        /// object its id when it is created and gives objects created at runtime negative ids.
        /// </summary>
        public int GetInstanceID() { return id != 0 ? id : (id = ++lastId); }

        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return GetInstanceID(); }

        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }
        /// <summary>
        /// The worldPositionStays argument is ignored here, while Unity uses it to keep either the
        /// world pose or the local pose when parenting.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, null, null); }
        /// <summary>
        /// The instantiateInWorldSpace argument is ignored here, while Unity uses it to place the
        /// copy either in world space or relative to the parent.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, position, rotation); }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // ScriptableObject or engine asset (Material, Sprite...): a copy of its fields.
                Object copy = Serial.Create(original.GetType()) as Object;
                Serial.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Engine.Send(copy, "Awake"); Engine.Send(copy, "OnEnable"); }
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            if (parent != null) { root.transform.Link(parent); }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (KeyValuePair<Component, Component> p in pairs) Serial.CopyFields(p.Key, p.Value, map);
            // Awake/OnEnable in hierarchy order once every copy holds its values (or at the end of a scene build).
            foreach (KeyValuePair<Component, Component> p in pairs) Engine.Attached(p.Value);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfField = src.activeSelfField;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyFrom(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = Serial.Create(c.GetType()) as Component;
                if (n is null) continue;
                n.go = g;
                if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
                g.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.go, map, pairs).transform.Link(g.transform);
            return g;
        }

        // ---- destroy ----
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null) return;
            if (g.transform.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g.sceneHandle = SceneManager.DontDestroyHandle;
        }

        // ---- find (active objects only, as Unity) ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
                foreach (GameObject g in Engine.objects) if (!g.destroyed && g.activeInHierarchy) found.Add(g);
            foreach (Component c in Engine.components)
                if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) found.Add(c);
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = New(type);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }

        // Created with the serializer's defaults, before Awake (Resources fills its fields in between).
        internal static ScriptableObject New(Type type)
        {
            var so = (ScriptableObject)Serial.Create(type);
            so.name = "";
            Serial.InitDefaults(so, 0);
            return so;
        }
    }
}
