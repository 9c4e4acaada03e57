// Stand-in for UnityEngine.JsonUtility (Unity engine): hands JSON to LitJson's JsonMapper.
using System;
using LitJson;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static bool registered;
        static void Register()
        {
            if (registered) return;
            registered = true;
            JsonMapper.RegisterImporter<double, float>(d => (float)d);
            JsonMapper.RegisterImporter<int, float>(i => i);
            JsonMapper.RegisterExporter<float>((f, w) => w.Write(f));
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            Register();
            return JsonMapper.ToObject<T>(json);
        }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            Register();
            return JsonMapper.ToObject(json, type);
        }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Register();
            var w = new JsonWriter { PrettyPrint = prettyPrint };
            // LitJson also writes public properties, while Unity's JsonUtility writes only the
            // fields Unity serializes, so the output can differ.
            JsonMapper.ToJson(obj, w);
            return w.ToString();
        }
    }
}
