// Stand-in for the Unity engine (UnityEngine): Unity's serialization rules as the stand-in needs them. Which fields
// are serialized, the copy Instantiate makes, the blank placeholders and defaults a scene or prefab file would
// give, and JsonUtility (handed on to Newtonsoft.Json with a fields-only contract).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serial.Json);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return JsonConvert.DeserializeObject(json, type, Serial.Json);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, Serial.Json);
        }
    }

    internal static class Serial
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(GameObject), typeof(Transform), typeof(RectTransform) };
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> flat = new Dictionary<Type, bool>();
        static readonly object Skip = new object();

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        static FieldInfo[] Fields(Type t, Dictionary<Type, FieldInfo[]> cache, Func<FieldInfo, bool> take)
        {
            if (cache.TryGetValue(t, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            var names = new HashSet<string>();
            for (Type k = t; k != null && !core.Contains(k); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && take(f) && names.Add(f.Name)) list.Add(f);
            return cache[t] = list.ToArray();
        }

        // Unity's serialized fields: public or [SerializeField], not readonly, not [NonSerialized].
        internal static FieldInfo[] Serialized(Type t)
        {
            // Fields marked [JsonProperty] count here too, though Unity's serializer ignores that
            // attribute. The field's type is not checked, so a public Dictionary or interface
            // field is written to and read from JSON here, though Unity skips it.
            return Fields(t, serialized, f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(JsonPropertyAttribute), false)));
        }

        // What Instantiate copies: a script's serialized fields; every field of the engine's own types (their state is native in Unity).
        static FieldInfo[] Copied(Type t)
        {
            return Fields(t, copied, f => f.DeclaringType.Assembly == engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Copied(from.GetType()))
            {
                object v = Copy(f.GetValue(from), map, depth, f.DeclaringType.Assembly == engine);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        // A value as the copy holds it: references into the copied hierarchy remapped, containers and serializable classes copied.
        static object Copy(object v, Dictionary<Object, Object> map, int depth, bool engineOwned)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Copy(a.GetValue(i), map, depth + 1, engineOwned);
                    if (e == Skip) return Skip;
                    r.SetValue(e, i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = Copy(item, map, depth + 1, engineOwned);
                    if (e == Skip) return Skip;
                    r.Add(e);
                }
                return r;
            }
            if (t.IsValueType)
            {
                if (Flat(t)) return v;
                object s = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, s, map, depth + 1);
                return s;
            }
            if (v is IDictionary d && engineOwned)
            {
                var r = (IDictionary)Create(t);
                foreach (DictionaryEntry e in d) r[e.Key] = Copy(e.Value, map, depth + 1, true);
                return r;
            }
            if (PlainSerializable(t) || (engineOwned && t.Assembly == engine))
            {
                object n = Create(t);
                if (n == null) return Skip;
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return engineOwned ? v : Skip;
        }

        static bool Flat(Type t)
        {
            if (flat.TryGetValue(t, out bool f)) return f;
            f = true;
            foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!(fi.FieldType.IsPrimitive || fi.FieldType.IsEnum || (fi.FieldType.IsValueType && fi.FieldType != t && Flat(fi.FieldType)))) f = false;
            return flat[t] = f;
        }

        static bool PlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        // What Unity's serializer gives a fresh object: strings "", empty lists and arrays, new [Serializable] class instances.
        internal static void InitDefaults(object o, int depth)
        {
            foreach (FieldInfo f in Serialized(o.GetType()))
            {
                Type ft = f.FieldType;
                if (ft.IsValueType || f.GetValue(o) != null) continue;
                if (ft == typeof(string)) f.SetValue(o, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                else if (depth < 7 && PlainSerializable(ft) && !ft.ContainsGenericParameters)
                {
                    object n = Create(ft);
                    if (n == null) continue;
                    InitDefaults(n, depth + 1);
                    f.SetValue(o, n);
                }
            }
        }

        // ---- placeholders for the references a scene or prefab file would hold ----
        static readonly HashSet<Type> filling = new HashSet<Type>();

        internal static void Fill(Component c)
        {
            Type type = c.GetType();
            bool added = filling.Add(type);
            try
            {
                foreach (FieldInfo f in Serialized(type))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) != null || !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject)) continue;
                    bool isTransform = typeof(Transform).IsAssignableFrom(ft);
                    if (!isTransform && ft != typeof(GameObject) && (ft.IsAbstract || ft.ContainsGenericParameters || ft == typeof(Component)
                        || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || filling.Contains(ft))) continue;
                    // A null component or GameObject field gets a new child GameObject named after
                    // the field. The field is set to that object, its Transform, or a new
                    // component of the field's type. Unity leaves such a field null until
                    // something assigns it.
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    object value = ft == typeof(GameObject) ? child : isTransform ? child.transform : (object)child.AddComponent(ft);
                    f.SetValue(c, value);
                    if (Engine.Suppressed(c.go))
                        Engine.buildChecks.Add(() =>
                        {
                            // The builder set the field itself: the unused placeholder goes.
                            if (!c.destroyed && !ReferenceEquals(f.GetValue(c), value) && ReferenceEquals(child.transform.parentT, c.transform)) Engine.DestroyNow(child);
                        });
                }
            }
            finally { if (added) filling.Remove(type); }
            InitDefaults(c, 0);
        }

        // ---- JSON ----
        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        // The prefab object whose fields are being read: inline parts become its children.
        internal static Transform owner;

        internal static void Populate(JToken json, object target)
        {
            try { JsonSerializer.Create(Json).Populate(json.CreateReader(), target); }
            catch (Exception e) { Debug.LogException(e); }
        }

        sealed class FieldsResolver : DefaultContractResolver
        {
            static readonly AssetConverter assets = new AssetConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                return new List<MemberInfo>(Serialized(t));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                Type t = ((FieldInfo)member).FieldType;
                Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = assets;
                else if (item != null && typeof(Object).IsAssignableFrom(item)) p.ItemConverter = assets;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                JsonObjectContract c = base.CreateObjectContract(t);
                if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) c.DefaultCreator = () => ScriptableObject.New(t);
                return c;
            }
        }

        // A UnityEngine.Object field: a string is a Resources path; written as Unity writes it, by instance id.
        sealed class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }

            /// <summary>
            /// Unity's JsonUtility writes and reads such fields only as {"instanceID": N}. The
            /// Resources path and the inline GameObjects, components and ScriptableObjects built
            /// here are this stub's own, and an {"instanceID": N} object, as WriteJson gives, reads
            /// back as null.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.String) return Resources.Load((string)token, t);
                // A component written inline as the part that holds it, {"TypeName": {fields}, ...} (its concrete type,
                // the components beside it): that part's component of the field's type.
                if (token is JObject held && held.Count > 0 && owner != null && typeof(Component).IsAssignableFrom(t)
                    && new List<JProperty>(held.Properties()).TrueForAll(p => Resources.ComponentType(p.Name) != null))
                    return ((GameObject)ReadJson(held.CreateReader(), typeof(GameObject), null, serializer)).GetComponent(t);
                // An object written inline for a GameObject or component: a child of the prefab being loaded, with those fields.
                if (token is JObject part && part["instanceID"] == null && owner != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    var child = new GameObject(t.Name);
                    child.transform.SetParent(owner, false);
                    if (t == typeof(GameObject))
                    {
                        // "parent": {...} puts it under a part of its own (a template row holding a template cell).
                        if (part["parent"] is JObject holder)
                            child.transform.SetParent(((GameObject)ReadJson(holder.CreateReader(), t, null, serializer)).transform, false);
                        return Part(child, part, new HashSet<string> { "parent" }, serializer);
                    }
                    Component c = typeof(Transform).IsAssignableFrom(t) ? child.transform : child.AddComponent(t);
                    Transform outer = owner;
                    owner = child.transform;
                    if (!(c is Transform)) serializer.Populate(token.CreateReader(), c);
                    owner = outer;
                    // The keys that name no field of the component: more of its object, as in a GameObject part.
                    Part(child, part, new HashSet<string>(Array.ConvertAll(Serialized(t), f => f.Name)), serializer);
                    return c;
                }
                if (token is JObject inline && inline["instanceID"] == null && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    ScriptableObject so = ScriptableObject.New(t);
                    serializer.Populate(token.CreateReader(), so);
                    return so;
                }
                return null;
            }

            // A GameObject written inline holds components as a prefab does: {"TypeName": {fields}}; a key that names
            // no component type is a child GameObject of that name, written the same way.
            static GameObject Part(GameObject go, JObject part, HashSet<string> skip, JsonSerializer serializer)
            {
                foreach (JProperty p in part.Properties())
                {
                    if (skip != null && skip.Contains(p.Name)) continue;
                    Type ct = Resources.ComponentType(p.Name);
                    if (ct == null)
                    {
                        if (!(p.Value is JObject named)) continue;
                        var child = new GameObject(p.Name);
                        child.transform.SetParent(go.transform, false);
                        Part(child, named, null, serializer);
                        continue;
                    }
                    Component component = go.GetComponent(ct) ?? go.AddComponent(ct);
                    if (p.Value is JObject fields) serializer.Populate(fields.CreateReader(), component);
                }
                return go;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
        }
    }
}
