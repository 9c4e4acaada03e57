// Stand-in for Unity's rendering types (Unity engine): Renderer, Material, Sprite, Camera, Light, RenderSettings, ColorUtility, ParticleSystem, Animator; they keep state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public void SetColor(string propertyName, Color value) { vectors[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
    }

    public class Texture : Object { }

    public class Sprite : Object
    {
        /// <summary>
        /// Never assigned here, so every sprite reports a zero-sized rect at the origin, where
        /// Unity gives the sprite's area within its texture.
        /// </summary>
        public Rect rect { get; private set; }
    }

    public class Renderer : Component
    {
        Material shared = new Material();
        [NonSerialized] bool ownMaterial;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

        /// <summary>This renderer's own copy of its material, made on first use (as in Unity).</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { shared = new Material(shared) { name = shared.name + " (Instance)" }; ownMaterial = true; }
                return shared;
            }
            set { shared = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> named = new Dictionary<string, string>
        {
            { "red", "ff0000" }, { "cyan", "00ffff" }, { "blue", "0000ff" }, { "darkblue", "0000a0" }, { "lightblue", "add8e6" },
            { "purple", "800080" }, { "yellow", "ffff00" }, { "lime", "00ff00" }, { "fuchsia", "ff00ff" }, { "white", "ffffff" },
            { "silver", "c0c0c0" }, { "grey", "808080" }, { "black", "000000" }, { "orange", "ffa500" }, { "brown", "a52a2a" },
            { "maroon", "800000" }, { "green", "008000" }, { "olive", "808000" }, { "navy", "000080" }, { "teal", "008080" },
            { "aqua", "00ffff" }, { "magenta", "ff00ff" },
        };

        /// <summary>Parses "#rgb", "#rgba", "#rrggbb", "#rrggbbaa" or a colour name; false (and black) otherwise.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string hex;
            if (htmlString[0] == '#') hex = htmlString.Substring(1);
            else if (!named.TryGetValue(htmlString.ToLowerInvariant(), out hex)) return false;
            if (hex.Length == 3 || hex.Length == 4)
            {
                var wide = "";
                foreach (var ch in hex) wide += new string(ch, 2);
                hex = wide;
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            uint v;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xff;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        [System.NonSerialized] bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Empty here, as no particles are ever made, where Unity's Clear removes every live
        /// particle.
        /// </summary>
        public void Clear() { }
    }

    public struct AnimatorClipInfo { }

    /// <summary>Without an animation controller (none ships) it plays nothing; it keeps the parameters and state it is given.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public float speed = 1f;
        public bool isInitialized { get { return isActiveAndEnabled; } }
        /// <summary>
        /// Always false here, where Unity reports true while the layer is blending from one state
        /// to another.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        public void Play(string stateName) { }
    }
}
