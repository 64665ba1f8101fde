// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener). State only: no sound is made.
// A non-looping clip counts as playing until its length (over pitch) has passed in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool mute, loop;
        public bool playOnAwake = true;
        /// <summary>Stand-in extra: the last clip given to PlayOneShot.</summary>
        public AudioClip lastOneShot;
        bool playing;
        float endTime;

        public bool isPlaying { get { return playing && (loop || Time.time < endTime); } }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            playing = true;
            endTime = Time.time + (clip == null ? 0 : clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (enabled && gameObject.activeInHierarchy) lastOneShot = clip;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }
}
