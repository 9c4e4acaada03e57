// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers (fixed seed, reset by EngineHost.Reset).
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        static System.Random rng = new System.Random(DefaultSeed);

        public static void InitState(int seed) { rng = new System.Random(seed); }
        internal static void Reset() { InitState(DefaultSeed); }

        /// <summary>Int in [min, max); min when max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>Float in [min, max].</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static float value { get { return (float)rng.NextDouble(); } }
    }
}
