// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (Unity engine): text assets from EngineHost.ResourcesPath, blank placeholders for the rest
// (a placeholder prefab gets the tags that its <path>.prefab file lists).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

        internal static void Reset() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            bool untyped = type == typeof(Object);
            if (untyped || typeof(TextAsset).IsAssignableFrom(type))
            {
                var text = LoadText(path);
                if (text != null || !untyped) return text;
                type = typeof(GameObject);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Load(path, typeof(GameObject));
                return go.GetComponent(type);
            }
            string key = path + "|" + (type == typeof(GameObject) ? "GameObject" : type.FullName);
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset) return asset;
            if (type.IsAbstract) return null;
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject))
            {
                var go = new GameObject(assetName, true, true);
                go.isAsset = true;
                go.isPlaceholder = true;
                // A prefab whose tags matter ships as <path>.prefab: one "child/path<TAB>tag" a line (an empty path is the root).
                var prefab = Path.Combine(EngineHost.ResourcesPath, path + ".prefab");
                if (File.Exists(prefab))
                    foreach (var line in File.ReadAllLines(prefab))
                    {
                        var cells = line.Split('\t');
                        if (cells.Length == 2) (cells[0].Length == 0 ? go : go.transform.Find(cells[0]).gameObject).tag = cells[1];
                    }
                asset = go;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = assetName;
            }
            cache[key] = asset;
            return asset;
        }

        static TextAsset LoadText(string path)
        {
            string key = path + "|TextAsset";
            Object asset;
            if (cache.TryGetValue(key, out asset)) return (TextAsset)asset;
            foreach (var ext in textExtensions)
            {
                var file = Path.Combine(EngineHost.ResourcesPath, path + ext);
                if (!File.Exists(file)) continue;
                var ta = new TextAsset(File.ReadAllBytes(file));
                ta.name = Path.GetFileName(path);
                cache[key] = ta;
                return ta;
            }
            return null;
        }
    }
}
