// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and SpriteRenderer (engine stand-in; keeps what is set, draws nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        // The material this renderer made or was given as its own; not carried into an Instantiate copy.
        [System.NonSerialized] Material own;

        /// <summary>
        /// As in Unity, the renderer's own material: a material assigned here is used as is; one it
        /// shares (e.g. with the original it was instantiated from) is copied on first read, a blank
        /// one made if it has none, so changing it changes no other renderer.
        /// </summary>
        public Material material
        {
            get
            {
                if (own == null || own != shared)
                {
                    own = new Material();
                    if (shared != null)
                    {
                        own.shader = shared.shader;
                        own.color = shared.color;
                        own.name = shared.name + " (Instance)";
                    }
                    shared = own;
                }
                return own;
            }
            set { shared = own = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
