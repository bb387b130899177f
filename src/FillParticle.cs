/*
 * Animates one particle once Shot has been called; until then Update does nothing. Each frame it
 * pulls the vertical speed down by grav, moves the object back along local z and along y, shrinks
 * it, and hides it when its frame count reaches zero.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FillParticle : MonoBehaviour
{
    private float vz;
    private float vy;

    public bool IsBorn = false;
    private int life = 0;
    /// <summary>
    /// With decay at 1 the multiplications in Update leave both speeds unchanged, so only grav
    /// alters vy.
    /// </summary>
    private float decay = 1f;
    private float grav = -0.008f;
    private float originalScale = 0.3f;

    void Start()
    {
    }

    void Update()
    {
        if (IsBorn)
        {
            Vector3 pos = this.gameObject.transform.localPosition;

            vy += grav;
            pos.z -= vz;
            pos.y += vy;

            vz *= decay;
            vy *= decay;

            this.gameObject.transform.localPosition = pos;

            life--;

            // Shot sets life to 24, so the particle hides on the 24th frame after it is fired.
            if (life == 0)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                // 60f makes this float division. Example: at life 23, t is about 0.617 and scale
                // is about 0.62 × originalScale. At life 1, t is about 0.983 and scale is about
                // 0.03 × originalScale, so the particle shrinks to almost nothing.
                float t = 1f - life / 60f;
                float scale = originalScale * (1f - Mathf.Pow(t, 2f));
                this.gameObject.transform.localScale = new Vector3(scale, scale, scale);
            }
        }
    }

    public void Shot()
    {
        IsBorn = true;
        life = 24;
        originalScale = UnityEngine.Random.Range(0.2f, 0.34f);
        this.gameObject.transform.localScale = new Vector3( originalScale, originalScale, originalScale );

        vz = UnityEngine.Random.Range(0.04f, 0.06f);
        vy = UnityEngine.Random.Range(0.08f, 0.12f);
    }
}
