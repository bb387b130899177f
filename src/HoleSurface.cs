/*
 * Builds a unit quad mesh with a top-to-bottom two-colour gradient. Start resolves bgColor0 for
 * the top vertices and bgColor1 for the bottom ones through FillColors, then builds the mesh. The
 * target and current colours start out equal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class HoleSurface : MonoBehaviour
{
    private Color32 targetCol0;
    private Color32 targetCol1;
    private Color32 currentCol0;
    private Color32 currentCol1;
    private Mesh mesh;

    public DefinedColor bgColor0 = DefinedColor.Background;
    public DefinedColor bgColor1 = DefinedColor.Background;

    void Start()
    {
        currentCol0 = targetCol0 = FillColors.GetColor32FromName(bgColor0);
        currentCol1 = targetCol1 = FillColors.GetColor32FromName(bgColor1);
        MakeMesh();
    }
    private void MakeMesh()
    {
        // If MakeMesh runs again, the existing mesh is reused instead of allocating a new one.
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        // The quad is centred on the origin in the local XY plane and spans -0.5 to 0.5 on both
        // axes.
        mesh.vertices = new Vector3[4]
        {
            new Vector3(-0.5f, 0.5f),
            new Vector3(0.5f, 0.5f),
            new Vector3(-0.5f, -0.5f),
            new Vector3(0.5f, -0.5f)
        };
        // The two triangles share the edge between vertices 1 and 2, so together they cover the
        // whole square.
        mesh.triangles = new int[6] { 0, 1, 2, 2, 1, 3 }; // メッシュの頂点を結ぶ順番
        // The colours are listed in vertex order, so vertices 0 and 1 (top) take currentCol0 and
        // vertices 2 and 3 (bottom) take currentCol1. Each Color32 converts implicitly to Color.
        mesh.colors = new Color[]
        {
            currentCol0,
            currentCol0,
            currentCol1,
            currentCol1
        };

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        meshFilter.sharedMesh = mesh;
    }
}
