/*
 * Plays two particle systems tinted with a colour resolved from a colour code, then hides its own
 * object two seconds later using a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PuddleParticleObject : PoolObject
{
    public static PoolManager<PuddleParticleObject> Pool = null;

    public MeshRenderer meshRenderer = null;
    private Material material;

    public ParticleSystem PsRight = null;
    public ParticleSystem PsFront = null;

    public void Emit( int colorBinary )
    {
        // Both systems get the same start colour before they play.
        PsRight.startColor = FillColors.GetColor32FromBinary(colorBinary);
        PsFront.startColor = FillColors.GetColor32FromBinary(colorBinary);
        PsRight.Play();
        PsFront.Play();

        // Each Emit starts its own timer and earlier timers keep running, so the object hides two
        // seconds after the first pending Emit.
        StartCoroutine("WaitForKillSelf");
    }

    IEnumerator WaitForKillSelf()
    {
        yield return new WaitForSeconds(2.0f);
        this.gameObject.SetActive(false);
    }
}
