// Stand-in for the Unity engine (not rebuilt): Resources reads the data assets in src/Resources, copied
// beside the program. One JSON file an asset, at the path the code loads ("Quest/X" is Resources/Quest/X.json):
// a ScriptableObject by its serialized fields, with "$type" naming its class where the loader asks for a base;
// a prefab as {"$type":"GameObject","name","active","tag","layer","components":[{"$type",…fields}],"children":[…]};
// a field that holds another asset gives its Resources path, and one that holds a part of the same prefab gives
// "#Child/Path" (an array of parts, a list of them). A ScriptableObject may hold sub-assets inline, as objects with
// "$type"; one with "$id" is referred to elsewhere in its file as "#id". A TextAsset is the text of a .txt, .json, .csv, .xml or .bytes file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".xml", ".bytes" };
        static Dictionary<string, Object> subAssets;

        internal static string Root => Environment.GetEnvironmentVariable("RESOURCES_PATH") is string p && p.Length > 0 ? p : Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (loaded.TryGetValue(key, out var found) && found) return found;
            var asset = Read(path, systemTypeInstance);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Root, path);
            if (File.Exists(dir + ".json")) return new[] { Load(path, systemTypeInstance) }.Where(o => o != null).ToArray();
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, Path.ChangeExtension(f, null)).Replace('\\', '/'))
                .Distinct().Select(p => Load(p, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.FindObjects(typeof(T), true).Concat(loaded.Values).Where(o => o is T && o).Distinct().Cast<T>().ToArray();

        public static void UnloadUnusedAssets() { }
        internal static void Reset() => loaded.Clear();

        static Object Read(string path, Type type)
        {
            var file = Path.Combine(Root, path);
            if (type == typeof(TextAsset))
            {
                var textFile = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                return textFile == null ? null : new TextAsset(File.ReadAllText(textFile)) { name = Path.GetFileName(path) };
            }
            if (!File.Exists(file + ".json")) return null;
            var outer = subAssets;
            subAssets = new Dictionary<string, Object>();
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
                {
                    CollectSubAssets(doc.RootElement);
                    var asset = Create(doc.RootElement, type, Path.GetFileName(path));
                    return asset != null && type.IsInstanceOfType(asset) ? asset : null;
                }
            }
            finally { subAssets = outer; }
        }

        /// <summary>Creates the sub-assets with an "$id" before the file is read, so that they can be referred to before they stand.</summary>
        static void CollectSubAssets(JsonElement el)
        {
            if (el.ValueKind == JsonValueKind.Array) foreach (var item in el.EnumerateArray()) CollectSubAssets(item);
            if (el.ValueKind != JsonValueKind.Object) return;
            if (el.TryGetProperty("$id", out var id) && typeof(ScriptableObject).IsAssignableFrom(TypeOf(el, typeof(Object))))
                subAssets[id.GetString()] = ScriptableObject.CreateInstance(TypeOf(el, null));
            foreach (var prop in el.EnumerateObject()) CollectSubAssets(prop.Value);
        }

        /// <summary>What a field holding an asset gets from the JSON: a Resources path, "#id" of a sub-asset, or a sub-asset inline.</summary>
        internal static Object Reference(JsonElement el, Type type)
        {
            Object found = null;
            if (el.ValueKind == JsonValueKind.String)
            {
                var text = el.GetString();
                if (!(text.StartsWith("#") && subAssets != null && subAssets.TryGetValue(text.Substring(1), out found))) found = Load(text, type);
            }
            else if (el.ValueKind == JsonValueKind.Object)
            {
                if (el.TryGetProperty("$id", out var id) && subAssets.TryGetValue(id.GetString(), out found)) Json.Populate(found, found.GetType(), el, true);
                else found = Create(el, type, "");
            }
            return type.IsInstanceOfType(found) ? found : null;
        }

        static Type TypeOf(JsonElement el, Type fallback) =>
            el.TryGetProperty("$type", out var t) ? Serialized.FindType(t.GetString()) ?? throw new InvalidDataException("Unknown asset type " + t.GetString()) : fallback;

        static Object Create(JsonElement el, Type requested, string name)
        {
            var type = TypeOf(el, requested);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Engine.loadingAssets++;
                try
                {
                    var links = new List<Action<GameObject>>();
                    var root = BuildGameObject(el, name, links);
                    foreach (var link in links) link(root);
                    return type == typeof(GameObject) ? root : root.GetComponent(type);
                }
                finally { Engine.loadingAssets--; }
            }
            if (type.IsAbstract) return null;
            var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Serialized.New(type);
            asset.name = name;
            Json.Populate(asset, type, el, true);
            return asset;
        }

        static GameObject BuildGameObject(JsonElement el, string name, List<Action<GameObject>> links)
        {
            var go = new GameObject(el.TryGetProperty("name", out var n) ? n.GetString() : name);
            if (el.TryGetProperty("active", out var a)) go.active = a.GetBoolean();
            if (el.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (el.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (el.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var type = TypeOf(c, null) ?? throw new InvalidDataException("A prefab component needs a $type");
                    var component = go.AddComponent(type);
                    Json.Populate(component, type, c, true);
                    foreach (var prop in c.EnumerateObject().Where(p => p.Value.ValueKind == JsonValueKind.String && p.Value.GetString().StartsWith("#")))
                    {
                        var field = Serialized.Fields(type).FirstOrDefault(f => f.Name == prop.Name);
                        var target = prop.Value.GetString().Substring(1);
                        if (field != null) links.Add(root => field.SetValue(component, Find(root, target, field.FieldType)));
                    }
                    foreach (var prop in c.EnumerateObject().Where(p => p.Value.ValueKind == JsonValueKind.Array && p.Value.EnumerateArray().Any(i => i.ValueKind == JsonValueKind.String && i.GetString().StartsWith("#"))))
                    {
                        var field = Serialized.Fields(type).FirstOrDefault(f => f.Name == prop.Name && f.FieldType.IsArray);
                        var targets = prop.Value.EnumerateArray().Select(i => i.GetString().Substring(1)).ToArray();
                        if (field != null) links.Add(root =>
                        {
                            var parts = Array.CreateInstance(field.FieldType.GetElementType(), targets.Length);
                            for (int i = 0; i < targets.Length; i++) parts.SetValue(Find(root, targets[i], parts.GetType().GetElementType()), i);
                            field.SetValue(component, parts);
                        });
                    }
                }
            if (el.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    BuildGameObject(child, "GameObject", links).transform.SetParent(go.transform, false);
            return go;
        }

        static object Find(GameObject root, string path, Type type)
        {
            var t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) return null;
            return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
        }
    }
}
