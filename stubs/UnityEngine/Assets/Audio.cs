// Stand-in for Unity's UnityEngine.AudioClip and AudioSource (engine stand-in; play state on the stand-in clock, no sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Length in seconds, set by whoever loads the clip (from the .wav header).</summary>
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool mute;

        bool playing;
        float startedAt;
        float oneShotEnd = -1f;

        /// <summary>
        /// True from Play until Stop, or for a non-looping clip until its length has passed; also
        /// while a PlayOneShot clip lasts.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                bool main = playing && clip != null && (loop || Time.time - startedAt <= clip.length);
                return main || Time.time <= oneShotEnd;
            }
        }

        /// <summary>Plays the clip from its start.</summary>
        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; oneShotEnd = -1f; }

        /// <summary>Plays a clip over whatever plays now, without changing clip.</summary>
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) oneShotEnd = System.Math.Max(oneShotEnd, Time.time + oneShot.length);
        }
    }
}
