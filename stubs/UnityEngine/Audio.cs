// Stand-in for the Unity engine (UnityEngine): audio (AudioClip, AudioSource, AudioListener); nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // Keeps clip, loop and volume. isPlaying holds from Play until Stop, or for a clip that does not
    // loop until its length has passed by Time.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        bool playing;
        float endTime;

        public bool isPlaying => playing && (loop || Time.time < endTime);

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            endTime = Time.time + delay + (clip != null ? clip.length : 0f);
        }
        public void Stop() => playing = false;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
