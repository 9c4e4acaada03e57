using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in pointed at src/Resources, with the tables loaded as UILoading loads them.
public static class GameEngine
{
    /// <summary>
    /// An empty MonoBehaviour whose only use is to host StartCoroutine.
    /// </summary>
    class Runner : MonoBehaviour { }

    static bool tablesLoaded;

    public static void Init()
    {
        // The loop continues up to the file-system root, so when several ancestors contain
        // src/Resources, the one nearest the root is the path kept.
        for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
                EngineHost.ResourcesPath = Path.Combine(d.FullName, "src", "Resources");
    }

    public static void LoadTables()
    {
        if (tablesLoaded) return;
        Init();
        new GameObject("loader").AddComponent<Runner>().StartCoroutine(Game.TableMgr.GetInstance().LoadTables(null));
        EngineHost.Run(4f);
        // The flag is set only after the run, so if loading throws, the next call tries again.
        tablesLoaded = true;
    }
}
