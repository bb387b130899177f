// Stand-in for Unity's UnityEngine.Mesh and MeshFilter (engine stand-in; the arrays are kept, nothing is drawn).
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] v = new Vector3[0];
        int[] t = new int[0];
        Color[] c = new Color[0];

        // As in Unity, the arrays are copied in and out.
        public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])t.Clone(); } set { t = (int[])value.Clone(); } }
        public Color[] colors { get { return (Color[])c.Clone(); } set { c = (Color[])value.Clone(); } }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
