// Stand-in only (no Unity counterpart): the host's handle on the stand-in engine: paths, frame stepping, app events, reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Folder that plays the role of Assets/Resources (Resources.Load reads &lt;ResourcesPath&gt;/&lt;path&gt;.txt).</summary>
        public static string ResourcesPath = "Resources";
        /// <summary>Value of Application.persistentDataPath.</summary>
        public static string PersistentDataPath = "PersistentData";
        /// <summary>Value of Application.dataPath.</summary>
        public static string DataPath = "Data";
        public static SystemLanguage SystemLanguage = SystemLanguage.English;
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string Version = "1.0.0";
        public static string ProductName = "Game";
        public static string InstallerName = "com.android.vending";
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested;
        /// <summary>Frame length used by Run (default 1/30 s).</summary>
        public static float FixedStep = 1f / 30f;
        /// <summary>Exceptions thrown by scripts (logged and swallowed, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called once per fixed step after FixedUpdate (for a physics stand-in).</summary>
        public static Action FixedStepHook;

        /// <summary>Runs one frame of dt seconds: FixedUpdate steps, Start, Update, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Step(float dt) { Engine.Step(dt); }
        /// <summary>Runs frames of FixedStep until the given seconds have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FixedStep - 1e-4);
            for (int i = 0; i < frames; i++) Engine.Step(FixedStep);
        }

        public static void SendApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused, true); }
        public static void SendApplicationFocus(bool focused) { Engine.Broadcast("OnApplicationFocus", focused, true); }
        public static void SendApplicationQuit() { Engine.Broadcast("OnApplicationQuit", null, false); }

        /// <summary>The live root GameObjects in creation order.</summary>
        public static List<GameObject> Roots { get { return Engine.Roots(); } }

        /// <summary>Destroys every object and clears the stand-in's static state.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Resources.Reset();
            Input.Reset();
            Random.Reset();
            Errors.Clear();
            QuitRequested = false;
        }
    }
}
