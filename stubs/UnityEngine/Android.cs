// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass (Unity engine): calls go to plain C# stand-ins of the game's Java plug-ins.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Calls go to a C# object made per class name from a fixed table and are matched by reflection
    /// on method name and argument count, unlike Unity, which calls Java through JNI and throws
    /// when no method matches. Here an unknown class or method only logs and gives default. Call
    /// and CallStatic behave alike, and UnitySendMessage callbacks wait for a later frame's Update.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;
        readonly object plugin;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            plugin = AndroidPluginHost.Create(className);
        }

        public void Call(string methodName, params object[] args) { AndroidPluginHost.Invoke(className, plugin, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(AndroidPluginHost.Invoke(className, plugin, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { AndroidPluginHost.Invoke(className, plugin, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(AndroidPluginHost.Invoke(className, plugin, methodName, args)); }

        static T Result<T>(object r) { return r is T ? (T)r : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>
    /// Stand-in only: maps Java class names to the plug-in stand-ins (stubs/AndroidPlugins) and carries their callbacks
    /// back as Unity's UnitySendMessage does: queued, then delivered during the next frame with
    /// GameObject.Find(name).SendMessage(method, arg).
    /// </summary>
    public static class AndroidPluginHost
    {
        static readonly Dictionary<string, Type> plugins = new Dictionary<string, Type>
        {
            { "com.quararix.toutiaoads.Ads", typeof(AndroidPlugins.ToutiaoAds) },
            { "com.quararix.car.mynotifacation.MyNotifacation", typeof(AndroidPlugins.MyNotifacation) },
            { "com.quararix.commonutils.MainActivity", typeof(AndroidPlugins.CommonUtilsActivity) },
            { "com.quararix.douyinshare.MainActivity", typeof(AndroidPlugins.DouYinShareActivity) },
            { "com.quararix.ads.unitysdk.Unity2Android", typeof(AndroidPlugins.Unity2Android) },
        };

        static readonly List<string[]> queue = new List<string[]>();
        static Pump pump;

        internal static object Create(string className)
        {
            Type t;
            if (className != null && plugins.TryGetValue(className, out t)) return Activator.CreateInstance(t);
            Debug.Log("AndroidJavaObject: no stand-in for Java class " + className);
            return null;
        }

        internal static object Invoke(string className, object plugin, string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = plugin == null ? null : plugin.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (m == null || m.GetParameters().Length != args.Length)
            {
                if (plugin != null) Debug.Log("AndroidJavaObject: " + className + " has no method " + methodName + "/" + args.Length);
                return null;
            }
            return m.Invoke(m.IsStatic ? null : plugin, args);
        }

        /// <summary>Queues a callback to the GameObject named objectName, delivered during the next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            if (pump == null)
            {
                queue.Clear();
                var go = new GameObject("AndroidPluginHost");
                Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<Pump>();
            }
            queue.Add(new[] { objectName, methodName, message ?? "" });
        }

        /// <summary>Messages queued and not yet delivered (for tests).</summary>
        public static int PendingMessages { get { return queue.Count; } }

        internal sealed class Pump : MonoBehaviour
        {
            void Update()
            {
                var batch = queue.ToArray();
                queue.Clear();
                foreach (var msg in batch)
                {
                    var target = GameObject.Find(msg[0]);
                    if (target == null) { Debug.Log("UnitySendMessage: object " + msg[0] + " not found"); continue; }
                    target.SendMessage(msg[1], msg[2]);
                }
            }
        }
    }
}
