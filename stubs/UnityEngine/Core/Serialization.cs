// Stand-in for Unity's engine: its serializer (field fill, Instantiate copies, JsonUtility via Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        static readonly Dictionary<(Type, bool), FieldInfo[]> fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();

        static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;
        static bool IsUserData(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum
            && t != typeof(string) && !(t.Namespace ?? "").StartsWith("System");

        // Types Unity's serializer keeps: primitives, enums, strings, Objects, [Serializable] data, arrays and List<T> of those.
        static bool CanSerialize(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsUserData(t) || (IsStub(t) && t.IsValueType);
        }

        // all = every instance field (stand-in types keep their state in plain fields); else Unity's serialized fields.
        internal static FieldInfo[] Fields(Type type, bool all)
        {
            if (fields.TryGetValue((type, all), out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !core.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (all ? !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        : !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType))
                        list.Add(f);
            return fields[(type, all)] = list.ToArray();
        }
        static bool AllFields(Type t) => IsStub(t) || t.IsValueType;

        internal static void Fill(object obj, int depth = 0)
        {
            foreach (var f in Fields(obj.GetType(), false))
            {
                if (f.GetValue(obj) != null || f.FieldType.IsValueType) continue;
                var t = f.FieldType;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsGenericType ? Activator.CreateInstance(t)
                    : IsUserData(t) && !t.IsAbstract && depth < 7 ? New(t) : null;
                if (v == null) continue;
                if (IsUserData(t) && !t.IsGenericType) Fill(v, depth + 1);
                f.SetValue(obj, v);
            }
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            Type Search() => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
            t = Search();
            if (t == null)
            {
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var r in a.GetReferencedAssemblies()) try { Assembly.Load(r); } catch (Exception) { }
                t = Search() ?? throw new TypeLoadException("No class " + name + " for a Resources asset");
            }
            return types[name] = t;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (placeholders.TryGetValue((type, name), out var o)) return o;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type == typeof(GameObject)) o = Engine.NewPrefab(name);
            else o = (Object)New(type);
            o.name = name;
            return placeholders[(type, name)] = o;
        }

        // --- Instantiate -----------------------------------------------------------------------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                var src = (original as GameObject) ?? ((Component)original).gameObject;
                var pairs = new List<(Component, Component)>();
                var root = Make(src, map, pairs, parent == null ? SceneManager.Current : null);
                foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
                var t = root.transform;
                if (parent != null) { t.parentT = parent; parent.children.Add(t); }
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldStays && parent != null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
                root.name = src.name + "(Clone)";
                Engine.Version++;
                foreach (var (_, b) in pairs) Engine.Added(b);
                return (Object)map[original];
            }
            var copy = (Object)New(original.GetType());
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) Engine.assets.Add(so);
            return copy;
        }

        static GameObject Make(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs, SceneData scene)
        {
            var go = new GameObject(src.name, scene) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            if (src.transform is RectTransform srt)
            {
                var rt = Transform.MakeRect(go);
                rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot;
            }
            var t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.components.Add(n);
                n.gameObject = go;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.transform.children)
            {
                var ct = Make(child.gameObject, map, pairs, null).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(src.GetType(), AllFields(src.GetType())))
                f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type || depth > 10) return v;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(Copy(x, map, depth + 1));
                return nl;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return nd;
            }
            if (v is IEnumerable && t.Namespace == "System.Collections.Generic") return Activator.CreateInstance(t, v);
            if (t.IsValueType)
            {
                if (!Fields(t, true).All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (!IsUserData(t) && !IsStub(t)) return v;
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // --- JsonUtility -------------------------------------------------------------------------
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Fields(t, false).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                var t = p.PropertyType;
                var item = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
                // Unity's JsonUtility writes a reference to a UnityEngine.Object as an object
                // holding its instanceID; this stub writes the object's name instead, or null for
                // a missing or destroyed object.
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = Objects;
                else if (item != null && typeof(Object).IsAssignableFrom(item)) p.ItemConverter = Objects;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                c.DefaultCreator = () => New(t);
                if (!t.IsValueType) c.OnDeserializedCallbacks.Add((o, _) => Fill(o));
                return c;
            }
        }

        // Object references: written as the asset's name; read from a name as a blank placeholder,
        // or from a nested object as a ScriptableObject.
        static readonly ObjectConverter Objects = new ObjectConverter();
        class ObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => w.WriteValue(v is Object o && o ? o.name : null);
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                var tok = JToken.Load(r);
                // On reading, a name does not find the real object as Unity's instanceID does: it
                // gives a blank placeholder of the field's type, and the same type and name always
                // give the same placeholder. A nested JSON object becomes a new ScriptableObject,
                // built from the type named in its "class" entry when there is one, which Unity's
                // JsonUtility does not do.
                if (tok.Type == JTokenType.String) return Placeholder(t, (string)tok);
                if (tok is JObject jo && typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    return ScriptableObject.Create(jo["class"] != null ? FindType((string)jo["class"]) : t, jo.ToString());
                }
                return null;
            }
        }
    }

    public static partial class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.Settings);
        /// <summary>
        /// Here Newtonsoft builds an instance of any type. Unity's FromJson throws an
        /// ArgumentException for MonoBehaviour and ScriptableObject types, which only
        /// FromJsonOverwrite can fill.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Serialization.Settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Serialization.Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Serialization.Settings);
    }
}
