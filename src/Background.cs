/*
 * Draws a full-screen-style vertical gradient as a six-vertex mesh with three colour rows (top,
 * middle, bottom) and rebuilds it whenever those colours change. Start copies the inspector
 * colours into both the current and target fields and builds the mesh once. ChangeColor tweens the
 * current colours toward new targets with DOTween and rebuilds the mesh on every tween step.
 * ChangeStageSelectColor chains two such changes: the top row turns to Morning, then a coroutine
 * returns all rows to Background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Background : MonoBehaviour {
    public DefinedColor bgColor0 = DefinedColor.Background;
    public DefinedColor bgColor1 = DefinedColor.Background;
    public DefinedColor bgColor2 = DefinedColor.Background;

    private Color32 targetCol0;
    private Color32 targetCol1;
    private Color32 targetCol2;
    private Color32 currentCol0;
    private Color32 currentCol1;
    private Color32 currentCol2;
    private Mesh mesh;
    
    void Start () {
        currentCol0 = targetCol0 = FillColors.GetColor32FromName(bgColor0);
        currentCol1 = targetCol1 = FillColors.GetColor32FromName(bgColor1);
        currentCol2 = targetCol2 = FillColors.GetColor32FromName(bgColor2);
        MakeBgMesh();
    }

    void Update () {
    }

    private void MakeBgMesh () {
        if (mesh == null) { mesh = new Mesh(); }

        // Three rows at y = 1, 0 and -1, two vertices per row, so each row carries one colour and
        // the renderer blends between rows into a vertical gradient.
        Vector3[] vertices = {
            new Vector3 (-1, 1, 0),
            new Vector3 (1, 1, 0),
            new Vector3 (-1, 0, 0),
            new Vector3 (1, 0, 0),
            new Vector3 (-1, -1, 0),
            new Vector3 (1, -1, 0)
        };
        mesh.vertices = vertices;

        // Two triangles per band: the first pair spans rows 0 and 1, the second pair spans rows 1
        // and 2.
        int[] tri = {
            0, 1, 2, 
            2, 1, 3,
            4, 2, 3,
            4, 3, 5
        };
        mesh.triangles = tri;

        // Colour order matches vertex order, one pair per row; each Color32 converts implicitly to
        // Color here.
        Color[] colors = {
            currentCol0, currentCol0,
            currentCol1, currentCol1,
            currentCol2, currentCol2
        };
        mesh.colors = colors;

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        // The same Mesh object is reused on every rebuild, since it is created only once when mesh
        // is null.
        meshFilter.sharedMesh = mesh;
    }

    /// <summary>
    /// Jumps straight to one colour on all rows with no tween, and leaves the target fields
    /// unchanged.
    /// </summary>
    public void SetColor (DefinedColor targetCol) {
        currentCol0 = FillColors.GetColor32FromName(targetCol);
        currentCol1 = FillColors.GetColor32FromName(targetCol);
        currentCol2 = FillColors.GetColor32FromName(targetCol);
        MakeBgMesh();
    }

    public void ChangeStageSelectColor() {
        // Tweens last 0.8 × 2.5 = 2.0 s after a 1.5 s delay, so they finish at 3.5 s; the 4.2 s
        // wait below therefore starts the return 0.7 s later.
        ChangeColor(2.5f, 1.5f, DefinedColor.Morning, DefinedColor.Background, DefinedColor.Background);
        StartCoroutine("WaitForChangeMainColor");
    }

    private IEnumerator WaitForChangeMainColor () {
        yield return new WaitForSeconds(4.2f);

        // Return tween: 0.8 × 1.0 = 0.8 s with no delay.
        ChangeColor(1.0f, 0.0f, DefinedColor.Background, DefinedColor.Background, DefinedColor.Background);
    }

    private void ChangeColor(float duration, float del, DefinedColor tgtCol1, DefinedColor tgtCol2, DefinedColor tgtCol3) {
        targetCol0 = FillColors.GetColor32FromName(tgtCol1);
        targetCol1 = FillColors.GetColor32FromName(tgtCol2);
        targetCol2 = FillColors.GetColor32FromName(tgtCol3);

        // Only the third tween rebuilds the mesh; all three share duration, delay and ease, so
        // each rebuild picks up all three current values.
        DOTween.To(() => (Color)currentCol0, (Color hoge) => currentCol0 = hoge, (Color)targetCol0, 0.8f * duration).SetDelay(del).SetEase(Ease.InOutSine);
        DOTween.To(() => (Color)currentCol1, (Color hoge) => currentCol1 = hoge, (Color)targetCol1, 0.8f * duration).SetDelay(del).SetEase(Ease.InOutSine);
        DOTween.To(() => (Color)currentCol2, (Color hoge) => currentCol2 = hoge, (Color)targetCol2, 0.8f * duration).SetDelay(del).SetEase(Ease.InOutSine).OnUpdate(() => {
            MakeBgMesh();
        });
    }
}
