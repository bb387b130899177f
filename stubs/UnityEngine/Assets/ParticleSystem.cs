// Stand-in for Unity's UnityEngine.ParticleSystem (engine stand-in; keeps its settings and play state, emits nothing).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool loop = true;
        float duration = 5f;
        bool playing;
        float startTime;

        public Color startColor = Color.white;

        /// <summary>The main module: a handle whose setters change this system, as in Unity.</summary>
        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
        }

        /// <summary>Playing from Play until Stop, or, when not looping, until duration has passed.</summary>
        public bool isPlaying
        {
            get { return playing && (loop || Time.time - startTime < duration); }
        }

        public void Play()
        {
            if (isPlaying) return;
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }
}
