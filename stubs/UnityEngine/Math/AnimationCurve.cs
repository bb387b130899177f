// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (engine stand-in; Hermite evaluation).
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    public class AnimationCurve
    {
        Keyframe[] k;

        /// <summary>A curve through the keys (kept sorted by time).</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            k = (Keyframe[])keys.Clone();
            System.Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
        }

        /// <summary>
        /// The curve's value at time: cubic Hermite between the two keys around it (tangents as
        /// slopes), held at the first / last key outside them; 0 with no keys.
        /// </summary>
        public float Evaluate(float time)
        {
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            int last = k.Length - 1;
            if (time >= k[last].time) return k[last].value;
            int i = 0;
            while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            // An infinite tangent makes a step.
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value
                + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value
                + (s3 - s2) * dt * b.inTangent;
        }
    }
}
