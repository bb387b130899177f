/*
 * Holds a ruler mesh whose material is built from a shader in Start and then recoloured, either at
 * once or by tween. Init records the local position that Reset later restores.
 */
using UnityEngine;
using DG.Tweening;

public class Ruler : MonoBehaviour
{
    public Shader shader;

    public MeshRenderer meshRenderer;

    Material material;


    Vector3 originalPos;

    void Start()
    {
        // Each Ruler builds its own material instance, so recolouring one does not change any
        // other ruler that uses the same shader.
        material = new Material(shader);
        material.color = FillColors.RulerStageSelectColor;
    }

    public void Init()
    {
        originalPos = gameObject.transform.localPosition;
    }

    public void Reset()
    {
        gameObject.transform.localPosition = originalPos;
    }

    /// <summary>
    /// The material is only created in Start, so both colour methods rely on Start having run
    /// first.
    /// </summary>
    public void SetColor(Color32 col)
    {
        material.color = col;
        meshRenderer.material = material;
    }

    public void SetColorTween(Color32 col, float duration, float delay)
    {

        Debug.Log("色変えます col = " + col);
        // After the delay, the renderer gets the material reassigned on every tween update.
        material.DOColor(col, duration).SetDelay(delay).OnUpdate(() =>
        {
            meshRenderer.material = material;
        });

    }


}
