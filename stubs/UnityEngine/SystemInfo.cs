// Stand-in for UnityEngine.SystemInfo (Unity engine): a fixed mid-range Android phone.
namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// Fixed here, where Unity returns an identifier unique to each device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "0f6b1c2d3e4f5061728394a5b6c7d8e9"; } }
        public static string deviceModel { get { return "Stand-in Android Phone"; } }
        public static int graphicsMemorySize { get { return 2048; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int processorCount { get { return 8; } }
        public static int processorFrequency { get { return 2000; } }
        public static int systemMemorySize { get { return 6000; } }
    }
}
