// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (Unity engine): text assets from EngineHost.ResourcesPath, blank placeholders for the rest.
// The parts of a prefab that a job needs ship as <path>.prefab: one "child/path<TAB>kind[<TAB>value]" a line, an empty path being the root:
//   tag NAME       the object's tag
//   child          the object, made in line order (for code that counts or walks the children)
//   hidden         the object starts inactive
//   Toggle PATH    a Toggle in the group of its parent, that shows the object at PATH (from the root) while on and hides it while off
//   TYPE           a component of that type name: a game script, a renderer or another engine component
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
                var prefab = Path.Combine(EngineHost.ResourcesPath, path + ".prefab");
                if (File.Exists(prefab))
                    foreach (var line in File.ReadAllLines(prefab)) AddPart(go, line.Split('\t'));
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

        static void AddPart(GameObject root, string[] cells)
        {
            if (cells.Length < 2) return;
            var go = cells[0].Length == 0 ? root : root.transform.Find(cells[0]).gameObject;
            switch (cells[1])
            {
                case "tag": go.tag = cells[2]; break;
                case "child": break;
                case "hidden": go.SetActive(false); break;
                case "Toggle":
                    var toggle = go.AddComponent<UI.Toggle>();
                    toggle.group = go.transform.parent.gameObject.GetComponent<UI.ToggleGroup>();
                    toggle.shows = root.transform.Find(cells[2]).gameObject;
                    break;
                default: go.AddComponent(ComponentType(cells[1])); break;
            }
        }

        static Type ComponentType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var type in types)
                    if (type != null && (type.Name == name || type.FullName == name) && typeof(Component).IsAssignableFrom(type)) return type;
            }
            throw new TypeLoadException("No component type " + name);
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
