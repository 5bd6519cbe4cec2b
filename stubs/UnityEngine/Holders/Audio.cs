// Stand-in for Unity's engine: AudioSource and AudioClip; nothing is heard, playing lasts the clip's length.
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public float length = 1;
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        bool playing;
        float playedAt, oneShotsEnd;

        /// <summary>
        /// Uses the unscaled clock, not real playback: a clip of length 1 at pitch 2 plays for half
        /// a second.
        /// </summary>
        public bool isPlaying => Time.unscaledTime < oneShotsEnd || playing && clip != null && (loop || Time.unscaledTime < playedAt + clip.length / Mathf.Abs(pitch));
        public void Play() { playing = true; playedAt = Time.unscaledTime; }
        public void PlayOneShot(AudioClip clip) => oneShotsEnd = Mathf.Max(oneShotsEnd, Time.unscaledTime + clip.length / Mathf.Abs(pitch));
        public void Stop() { playing = false; oneShotsEnd = 0; }
    }
}
