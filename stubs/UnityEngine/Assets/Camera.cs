// Stand-in for Unity's UnityEngine.Camera (engine stand-in; an orthographic camera whose render draws only its background).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture;

        /// <summary>
        /// Renders once into targetTexture. The stand-in draws no renderers, so the picture is the
        /// cleared background. With no target it would draw to the screen, which is not kept.
        /// </summary>
        public void Render()
        {
            if (targetTexture == null) return;
            Color[] p = targetTexture.pixels;
            for (int i = 0; i < p.Length; i++) p[i] = backgroundColor;
        }
    }
}
