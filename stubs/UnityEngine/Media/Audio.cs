// Stand-in for Unity's UnityEngine.AudioClip and AudioSource. No sound is made: a source keeps its
// settings and counts as playing from Play until the clip's length has passed in engine time
// (unscaled, as audio ignores Time.timeScale), or until Stop; a looping one plays until Stop.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a clip read from game data may give its own length.
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        AudioClip playingClip;
        float startTime;
        float pauseTime = -1f;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        // Kept only: scenes built in code add the source before its clip, so nothing plays on awake.
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get
            {
                return playingClip != null && pauseTime < 0f
                    && (loop || Time.unscaledTime < startTime + playingClip.length);
            }
        }

        public void Play()
        {
            playingClip = clip;
            startTime = Time.unscaledTime;
            pauseTime = -1f;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                pauseTime = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (playingClip != null && pauseTime >= 0f)
            {
                startTime += Time.unscaledTime - pauseTime;
                pauseTime = -1f;
            }
        }

        public void Stop()
        {
            playingClip = null;
            pauseTime = -1f;
        }
    }
}
