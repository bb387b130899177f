// Stand-in for Unity's UnityEngine.Material and Shader (engine stand-in; values only, no renderer).
namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
    }
}
