// The start: plays the Unity player's part and no more. It points the engine stand-in at src/Resources and a
// persistent-data folder, loads the first scene (one GameObject with LoadingMgr, its inspector values set as the
// scene sets them), then runs frames at a fixed step and reads commands on stdin, one a line (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        bool debug = Array.IndexOf(args, "--debug") >= 0;
        string dataDir = null;
        foreach (var a in args) if (!a.StartsWith("--")) dataDir = a;
        string exeDir = AppDomain.CurrentDomain.BaseDirectory;
        EngineHost.ResourcesPath = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(exeDir) ?? Path.Combine(exeDir, "Resources");
        EngineHost.PersistentDataPath = Path.GetFullPath(dataDir ?? Path.Combine(exeDir, "PersistentData"));
        EngineHost.DataPath = exeDir;
        Directory.CreateDirectory(EngineHost.PersistentDataPath);

        var scene = new GameObject("LoadingMgr");
        scene.SetActive(false);
        var loading = scene.AddComponent<LoadingMgr>();
        loading.isUsedData = true;
        loading.IsShowVideoBtn = true;
        loading.isDebug = debug;
        scene.SetActive(true);
        EngineHost.Step(EngineHost.FixedStep);

        string line;
        while (!EngineHost.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            try { Command(line); }
            catch (Exception e) { Console.WriteLine("! " + line + ": " + e.Message); }
            EngineHost.Step(EngineHost.FixedStep);
        }
        EngineHost.SendApplicationQuit();
        // The game saves on a pool thread at quit (StorageTool.SaveClassToLocal): let it finish (3 s at most).
        int free, io, max;
        System.Threading.ThreadPool.GetMaxThreads(out max, out io);
        for (int i = 0; i < 30; i++) { System.Threading.Thread.Sleep(100); System.Threading.ThreadPool.GetAvailableThreads(out free, out io); if (free == max) break; }
        return 0;
    }

    // src/Resources of the checkout that the current folder or the exe lies in.
    static string FindResources(string dir)
    {
        for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
        {
            string p = Path.Combine(d.FullName, "src", "Resources");
            if (Directory.Exists(p)) return p;
        }
        return null;
    }

    static void Command(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "wait": EngineHost.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Report(HostInput.Click(Find(line.Substring(6).Trim())), line); break;
            case "press": HostInput.Press(w.Length > 1 ? Find(w[1]) : PointerTarget()); break;
            case "release": HostInput.Release(w.Length > 1 ? Find(w[1]) : PointerTarget()); break;
            case "drag": Report(HostInput.Drag(Find(w[1]), Find(w[2])), line); break;
            case "type": Report(HostInput.EnterText(Find(w[1]), w.Length > 2 ? w[2] : ""), line); break;
            case "pause": EngineHost.SendApplicationFocus(false); EngineHost.SendApplicationPause(true); break;
            case "resume": EngineHost.SendApplicationPause(false); EngineHost.SendApplicationFocus(true); break;
            case "web":
                string msg = line.Substring(4).Trim();
                if (msg == "close") UniWebView.HostClose(); else UniWebView.HostSendMessage(msg);
                break;
            case "net": EngineHost.InternetReachability = w[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "screen": Screen(); break;
            case "sleep": System.Threading.Thread.Sleep((int)(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) * 1000)); break;
            case "collide": Collide(Find(w[1]), w[2]); break;
            case "trigger": Find(w[1]).SendMessage("OnTriggerEnter", Find(w[2]).GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver); break;
            case "leave": Find(w[1]).SendMessage("OnCollisionExit", new Collision(Find(w[2])), SendMessageOptions.DontRequireReceiver); break;
            default: Console.WriteLine("! unknown command: " + line); break;
        }
    }

    // Sends OnCollisionEnter to go from the object at FROM, or from a new object on layer FROM (10 = the finish) that is dropped after.
    static void Collide(GameObject go, string from)
    {
        int layer;
        bool onLayer = int.TryParse(from, out layer);
        var other = onLayer ? new GameObject("collider") { layer = layer } : Find(from);
        if (go != null) go.SendMessage("OnCollisionEnter", new Collision(other), SendMessageOptions.DontRequireReceiver);
        if (onLayer) UnityEngine.Object.Destroy(other);
    }

    static void Report(bool done, string line)
    {
        if (!done) Console.WriteLine("! nothing took: " + line);
    }

    // The pointer held for steering lands on the top-most root, as a tap on the screen would.
    static GameObject PointerTarget()
    {
        var roots = EngineHost.Roots;
        for (int i = roots.Count - 1; i >= 0; i--) if (roots[i].activeInHierarchy) return roots[i];
        return null;
    }

    static IEnumerable<Transform> Walk(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (var c in Walk(t.GetChild(i))) yield return c;
    }

    static string PathOf(Transform t)
    {
        string p = t.name;
        for (var q = t.parent; q != null; q = q.parent) p = q.name + "/" + p;
        return p;
    }

    // The first active object, in hierarchy order, whose path is PATH or ends with "/PATH".
    static GameObject Find(string path)
    {
        foreach (var root in EngineHost.Roots)
            foreach (var t in Walk(root.transform))
            {
                if (!t.gameObject.activeInHierarchy) continue;
                string p = PathOf(t);
                if (p == path || p.EndsWith("/" + path)) return t.gameObject;
            }
        Console.WriteLine("! no active object at " + path);
        return null;
    }

    static void Screen()
    {
        var sb = new StringBuilder();
        foreach (var root in EngineHost.Roots)
            foreach (var t in Walk(root.transform))
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var texts = t.gameObject.GetComponents<Text>();
                var text = texts.Length > 0 ? texts[0] : null;
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                    sb.Append(PathOf(t)).Append(" = ").AppendLine(text.text.Replace("\n", "\\n"));
            }
        Console.Write(sb.ToString());
        Console.WriteLine("-- screen end");
    }
}
