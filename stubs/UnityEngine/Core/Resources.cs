// Stand-in for Unity's Resources, TextAsset and ScriptableObject: text assets from the Resources folder, host-registered prefabs, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public class TextAsset : Object {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    /// <summary>
    /// Empty here: none of Unity's ScriptableObject members, such as CreateInstance, exist in this
    /// stub.
    /// </summary>
    public class ScriptableObject : Object { }

    public static class Resources {
        static readonly string[] textExtensions = { ".bytes", ".txt", ".csv", ".json" };
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // Stand-in: the folder text assets are read from.
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Stand-in: makes a host-built object the prefab at this Resources path (an asset: no messages, not in any scene, kept across loads).
        public static void RegisterPrefab(string path, GameObject prefab) {
            Engine.MakeAsset(prefab);
            if (prefab.transform.parent != null) prefab.transform.SetParent(null, false);
            prefab.active = true;
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        internal static Object Load(string path, Type type) {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab != null) {
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) {
                    var c = prefab.GetComponent(type);
                    if (c != null) return c;
                }
            }
            Object asset;
            if (loaded.TryGetValue((path, type), out asset) && asset != null) return asset;
            if (type.IsAssignableFrom(typeof(TextAsset))) {
                var file = textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
                if (file != null) asset = new TextAsset(File.ReadAllBytes(file));
                else if (type == typeof(TextAsset)) return null;
            }
            // Any type other than TextAsset with nothing at the path gets a new blank object,
            // cached like a real asset. Unity's Resources.Load returns null instead.
            if (asset == null) asset = Placeholder(type == typeof(Object) ? typeof(GameObject) : type);
            asset.name = Path.GetFileName(path);
            loaded[(path, type)] = asset;
            return asset;
        }

        static Object Placeholder(Type type) {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
                var g = new GameObject("", true) { isAsset = true };
                return type == typeof(GameObject) ? (Object)g : g.AddComponent(type);
            }
            return (Object)Cloner.NewInstance(type);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        static Object[] LoadAll(string path, Type type) {
            string folder = path.TrimEnd('/');
            var result = new List<Object>();
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                foreach (var p in prefabs.Keys.Where(k => k == folder || folder == "" || k.StartsWith(folder + "/")).OrderBy(k => k))
                    if ((type == typeof(GameObject) ? (Object)prefabs[p] : prefabs[p].GetComponent(type)) is Object o && o != null) result.Add(o);
            string dir = Path.Combine(Root, folder);
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir).Where(f => textExtensions.Contains(Path.GetExtension(f))).OrderBy(f => f))
                    result.Add(Load(Path.Combine(folder, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), typeof(TextAsset)));
            return result.ToArray();
        }

        /// <summary>
        /// Completes at once and frees nothing, whereas Unity's version unloads the assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
