// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioClip (Unity engine): no sound is made; a source plays for the clip's length (or until stopped when looping).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; placeholder clips (no audio ships) are 0 s long.</summary>
        internal float lengthSeconds;
    }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool playing;
        float startedAt;

        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        public float spatialBlend;

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (loop) return true;
                float len = clip.lengthSeconds / (pitch > 0f ? pitch : 1f);
                return Time.time - startedAt < len;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; }
    }
}
