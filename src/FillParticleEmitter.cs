/*
 * Spawns a burst of four FillParticle instances from particlePrefab as children of this object,
 * spaced along local x with random jitter, and fires each one at once with Shot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FillParticleEmitter : MonoBehaviour
{
    public List<Transform> positions;
    public GameObject particlePrefab;
    private float[] nums = new float[]{-0.45f, -0.25f, 0f, 0.25f, 0.45f};

    void Start()
    {
    }

    public void DoEmit()
    {
        for ( int i = 0; i < 4; i++ )
        {
            float baseX = nums[i % nums.Length];
            // Example: for i = 1 the base is -0.25, so x lands between -0.35 and -0.15.
            float x = baseX + UnityEngine.Random.Range(-0.1f, 0.1f);
            Vector3 pos = new Vector3(x,0,0);
            Quaternion rot = Quaternion.Euler(35,-45,0);
            GameObject particleObject = Instantiate(particlePrefab, pos, rot);
            particleObject.transform.SetParent(this.gameObject.transform);
            // SetParent keeps the world position by default, so pos is applied again here to make
            // it relative to the emitter.
            particleObject.transform.localPosition = pos;
            particleObject.transform.localScale = new Vector3(1f, 1f, 1f);

            // The prefab must carry a FillParticle, or GetComponent returns null and this call
            // throws.
            particleObject.GetComponent<FillParticle>().Shot();
        }
    }

    void Update()
    {

    }
}
