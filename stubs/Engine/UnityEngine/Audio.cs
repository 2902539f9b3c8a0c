// Stand-in for the engine (UnityEngine): audio sources and the listener; they keep their values and play nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
