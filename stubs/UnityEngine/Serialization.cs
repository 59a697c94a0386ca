// Stand-in for the Unity engine (not rebuilt): Unity's serialization rules and what rests on them —
// JsonUtility, Instantiate's deep copy, and the blank placeholders for references a scene or prefab leaves empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Which fields Unity serializes: public or [SerializeField] instance fields of serializable types, base class first.</summary>
    internal static class Serialized
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            if (type.BaseType != null && type.BaseType != typeof(object) && type.BaseType != typeof(ValueType)) list.AddRange(Fields(type.BaseType));
            list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || StandInState(f)) && IsSerializable(f.FieldType)));
            return cache[type] = list.ToArray();
        }

        /// <summary>The stand-ins for Unity's own components keep their serialized state in auto-properties.</summary>
        public static bool IsStandIn(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro")) && t.Namespace != "UnityEngine.PostProcessing";
        static bool StandInState(FieldInfo f) => IsStandIn(f.DeclaringType) && f.Name.EndsWith("k__BackingField");

        public static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        public static bool IsSerializable(Type t)
        {
            var element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        /// <summary>A [Serializable] class or struct of the game's own (not a collection, a delegate or an engine object).</summary>
        public static bool IsSerializableClass(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && t != typeof(string)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && ElementType(t) == null
            && !(t.IsGenericType && !t.IsValueType);

        /// <summary>A new instance by its parameterless constructor, or, lacking one, uninitialised as Unity's deserializer makes it.</summary>
        public static object New(Type t) => t.IsValueType ? Activator.CreateInstance(t)
            : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            if (typesByName.TryGetValue(name, out var found)) return found;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a != typeof(Engine).Assembly))
            {
                found = assembly.GetType(name) ?? assembly.GetTypes().FirstOrDefault(t => t.Name == name);
                if (found != null) return typesByName[name] = found;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions relaxed = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            var target = Serialized.New(type);
            // A JSON root that is not an object leaves the new instance as it is, unlike Unity,
            // which throws when the JSON does not represent an object.
            using (var doc = JsonDocument.Parse(json)) target = Json.Populate(target, type, doc.RootElement, false);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (var doc = JsonDocument.Parse(json)) Json.Populate(objectToOverwrite, objectToOverwrite.GetType(), doc.RootElement, false);
        }

        static void Indent(StringBuilder sb, bool pretty, int depth) { if (pretty) sb.Append('\n').Append(' ', depth * 4); }

        static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Serialized.Fields(type))
            {
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, depth + 1);
                sb.Append('"').Append(f.Name).Append(pretty ? "\": " : "\":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
            }
            if (!first) Indent(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            var element = Serialized.ElementType(type);
            if (element != null)
            {
                sb.Append('[');
                int i = 0;
                foreach (var item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    if (i++ > 0) sb.Append(',');
                    Indent(sb, pretty, depth + 1);
                    WriteValue(sb, item, element, pretty, depth + 1);
                }
                if (i > 0) Indent(sb, pretty, depth);
                sb.Append(']');
            }
            else if (type == typeof(string)) sb.Append(JsonSerializer.Serialize((string)value ?? "", relaxed));
            else if (type == typeof(bool)) sb.Append((bool)value ? "true" : "false");
            else if (type.IsEnum) sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            else if (type == typeof(float)) sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double)) sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive) sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(type)) sb.Append("{\"instanceID\":").Append(value is Object o && o ? o.GetInstanceID() : 0).Append('}');
            else WriteObject(sb, value ?? Serialized.New(type), type, pretty, depth);
        }
    }

    /// <summary>Reads JSON into objects by Unity's rules; in asset mode (files under Resources) a string names another asset.</summary>
    internal static class Json
    {
        public static object Populate(object target, Type type, JsonElement obj, bool asset)
        {
            if (obj.ValueKind != JsonValueKind.Object) return target;
            var fields = Serialized.Fields(type);
            foreach (var prop in obj.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == prop.Name);
                if (f != null) { f.SetValue(target, Read(prop.Value, f.FieldType, asset, f.GetValue(target))); continue; }
                if (!asset) continue;
                // When reading asset files, a public writable property is also set by name, which
                // Unity's serializer never does: it reads fields only.
                var p = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite) p.SetValue(target, Read(prop.Value, p.PropertyType, asset, p.CanRead ? p.GetValue(target) : null));
            }
            return target;
        }

        public static object Read(JsonElement el, Type type, bool asset, object existing)
        {
            var element = Serialized.ElementType(type);
            if (element != null)
            {
                if (el.ValueKind != JsonValueKind.Array) return existing;
                return Cloner.Collection(type, element, el.EnumerateArray().Select(e => Read(e, element, asset, null)).ToList());
            }
            if (type == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : existing;
            if (type == typeof(bool)) return el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.False ? el.GetBoolean() : existing;
            if (type.IsEnum)
            {
                if (el.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, el.GetInt64());
                return asset && el.ValueKind == JsonValueKind.String ? Enum.Parse(type, el.GetString()) : existing;
            }
            if (type.IsPrimitive)
                return el.ValueKind == JsonValueKind.Number ? Convert.ChangeType(el.GetDouble(), type, CultureInfo.InvariantCulture) : existing;
            if (typeof(Object).IsAssignableFrom(type))
                return asset && (el.ValueKind == JsonValueKind.String || el.ValueKind == JsonValueKind.Object) ? Resources.Reference(el, type) : existing;
            if (el.ValueKind != JsonValueKind.Object) return existing;
            return Populate(existing ?? Serialized.New(type), type, el, asset);
        }
    }

    /// <summary>Instantiate: a deep copy of a GameObject tree and its components' serialized fields, references inside the tree remapped.</summary>
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? at)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Serialized.New(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Engine.Place(() =>
            {
                var r = CloneTree(sourceRoot, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                r.name = sourceRoot.name + "(Clone)";
                if (parent != null) r.transform.SetParent(parent, worldPositionStays);
                if (at != null) { r.transform.position = at.Value.position; r.transform.rotation = at.Value.rotation; }
                return r;
            }, sourceRoot.sceneData == null);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.active = source.active;
            var st = source.transform;
            if (st is RectTransform srt)
            {
                var rt = go.AddComponent<RectTransform>();
                rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax;
            }
            go.transform.localPosition = st.localPosition; go.transform.localRotation = st.localRotation; go.transform.localScale = st.localScale;
            map[source] = go;
            map[st] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in st.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized.Fields(type)) f.SetValue(to, Clone(f.GetValue(from), f.FieldType, map, 0));
        }

        static object Clone(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var element = Serialized.ElementType(type);
            if (element != null)
            {
                var items = ((IEnumerable)value).Cast<object>().Select(v => Clone(v, element, map, depth + 1)).ToList();
                return Collection(type, element, items);
            }
            if (!Serialized.IsSerializableClass(type) || depth > 10) return value;
            var copy = Serialized.New(type);
            foreach (var f in Serialized.Fields(type)) f.SetValue(copy, Clone(f.GetValue(value), f.FieldType, map, depth + 1));
            return copy;
        }

        internal static object Collection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                var arr = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items) list.Add(item);
            return list;
        }
    }

    /// <summary>
    /// Scene and prefab data that is not written: each serialized reference a placed component leaves null gets an
    /// existing object of that type (in the placed tree, then in the loaded scenes), else a new blank one — a child
    /// GameObject carrying that component, or blank art (sprite, material, clip…). Only the game's singletons (a class
    /// that keeps a static reference to an instance of itself) are shared so: any other reference gets its own child. Data assets (ScriptableObjects,
    /// text) are not made up: they come from src/Resources. Strings, lists and serializable classes are never null,
    /// as after Unity's deserialization.
    /// </summary>
    internal static class Placeholders
    {
        static readonly Dictionary<Type, Object> blankAssets = new Dictionary<Type, Object>();

        public static void Fill(List<Component> placed, GameObject root)
        {
            for (int i = 0; i < placed.Count; i++)
                if (!placed[i].destroyed) FillFields(placed[i], placed[i].GetType(), placed[i], root, placed, 0);
        }

        static void FillFields(object target, Type type, Component owner, GameObject root, List<Component> queue, int depth)
        {
            foreach (var f in Serialized.Fields(type).Where(f => !Serialized.IsStandIn(f.DeclaringType) || IsArt(f.FieldType)))
            {
                var value = f.GetValue(target);
                var ft = f.FieldType;
                if (value != null)
                {
                    if (Serialized.IsSerializableClass(ft) && !ft.IsValueType && depth < 7) FillFields(value, ft, owner, root, queue, depth + 1);
                    continue;
                }
                var element = Serialized.ElementType(ft);
                if (element != null) value = Cloner.Collection(ft, element, new List<object>());
                else if (ft == typeof(string)) value = "";
                else if (typeof(Object).IsAssignableFrom(ft)) value = Blank(ft, f.Name, owner, root, queue);
                else if (Serialized.IsSerializableClass(ft) && depth < 7)
                {
                    value = Serialized.New(ft);
                    FillFields(value, ft, owner, root, queue, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static Object Blank(Type type, string fieldName, Component owner, GameObject root, List<Component> queue)
        {
            // In Unity an unassigned GameObject or Transform field stays null; here it gets a new
            // child of the owner, named after the field.
            if (type == typeof(GameObject)) return owner == null ? null : Child(fieldName, owner, false);
            if (typeof(Transform).IsAssignableFrom(type)) return owner == null ? null : Child(fieldName, owner, type == typeof(RectTransform)).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                var existing = !IsSingleton(type) ? null : (root == null ? null : root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType))
                    ?? Engine.FindObjects(type, true).FirstOrDefault();
                if (existing != null || type.IsAbstract || owner == null) return existing;
                var c = Child(fieldName, owner, typeof(UI.Graphic).IsAssignableFrom(type)).AddComponent(type);
                queue.Add(c);
                return c;
            }
            if (type.IsAbstract || type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset)) return null;
            if (!blankAssets.TryGetValue(type, out var blank) || !blank)
            {
                blank = (Object)Serialized.New(type);
                blank.name = "Blank " + type.Name;
                blankAssets[type] = blank;
            }
            return blank;
        }

        /// <summary>A game component of which there is one: its class keeps a static reference to an instance of itself.</summary>
        static bool IsSingleton(Type type) => !Serialized.IsStandIn(type) && AncestorsOf(type).Any(t =>
            t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(f => t.IsAssignableFrom(f.FieldType) && f.FieldType.IsAssignableFrom(type))
            || t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(p => t.IsAssignableFrom(p.PropertyType) && p.PropertyType.IsAssignableFrom(type)));
        static IEnumerable<Type> AncestorsOf(Type t) { for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType) yield return t; }

        /// <summary>The art a stand-in component holds (its sprite, clip, font…), but not a render target.</summary>
        static bool IsArt(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)
            && !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(Texture).IsAssignableFrom(t);

        static GameObject Child(string name, Component owner, bool rect)
        {
            var go = rect || owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
