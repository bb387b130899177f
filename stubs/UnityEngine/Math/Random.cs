// Stand-in for Unity's UnityEngine.Random (engine stand-in; over System.Random).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>A float from 0 to 1, both ends included.</summary>
        public static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }

        /// <summary>A float from min to max, both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int from min up to but not including max (min when max is not above it).</summary>
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
    }
}
