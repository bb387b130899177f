// Stand-in for Unity's immediate-mode UnityEngine.GUI (engine stand-in; nothing is drawn).
namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>Draw order of the calling script's GUI; kept, with nothing to order.</summary>
        public static int depth;

        /// <summary>Would draw the texture over the screen rectangle; the stand-in has no screen.</summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
