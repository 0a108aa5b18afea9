// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (plain: nothing is heard; a played clip reports playing for its length).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        float vol = 1, startedAt;
        bool playing;

        public AudioClip clip;
        public float pitch = 1, spatialBlend;
        public bool loop, playOnAwake = true;

        public float volume { get => vol; set => vol = System.Math.Clamp(value, 0f, 1f); }
        /// <summary>
        /// Keeps growing past the clip's length here, where Unity's stays within the clip.
        /// </summary>
        public float time { get => Time.time - startedAt; set => startedAt = Time.time - value; }
        public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);

        public void Play() { playing = clip != null; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}
