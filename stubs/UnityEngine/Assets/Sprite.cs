// Stand-in for Unity's UnityEngine.Sprite (engine stand-in; a sprite with no pixels).
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Unity's import default.</summary>
        public float pixelsPerUnit { get { return 100f; } }

        /// <summary>Its extent in world units; the stand-in's sprites hold no pixels, so it is empty.</summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero); } }
    }
}
