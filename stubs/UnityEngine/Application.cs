// Stand-in for UnityEngine.Application and its enums (Unity engine): an Android player whose paths and state the host sets through EngineHost.
namespace UnityEngine
{
    /// <summary>
    /// Always reports a running Android player, never the editor, with paths, language and version
    /// read from EngineHost; Quit only sets a flag, where Unity ends the player.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
        public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
        public static string version { get { return EngineHost.Version; } }
        public static string productName { get { return EngineHost.ProductName; } }
        public static string installerName { get { return EngineHost.InstallerName; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Records the request in EngineHost.QuitRequested; the host decides when to stop.</summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }
}
