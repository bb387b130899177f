// Stand-in for Unity's UnityEngine.Mathf (engine stand-in; float maths over System.Math).
namespace UnityEngine
{
    /// <summary>
    /// Only these members exist here; Unity's Mathf also has float Min, Max, Round, Sqrt and more.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) { return System.Math.Abs(f); }
        public static int Abs(int value) { return System.Math.Abs(value); }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        public static float Cos(float f) { return (float)System.Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
        public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
        public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }

        /// <summary>a + (b - a) * t with t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }
}
