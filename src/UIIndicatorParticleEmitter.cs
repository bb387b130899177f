/*
 * Fires a radial burst of five pooled UIIndicatorParticleObject instances from this object's
 * origin, in the same way as the clear emitter, with a new list built on each Shot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIIndicatorParticleEmitter : MonoBehaviour
{
    List<UIIndicatorParticleObject> listParticleObject;
    void Start()
    {
    }

    void Update()
    {

    }
    public void Shot()
    {
        listParticleObject = new List<UIIndicatorParticleObject>();
        Vector3 myPos = this.transform.localPosition;
        List<Particle> particles = new List<Particle>();
        float d = 360.0f/5;
        for(int i = 0; i < 5; i++)
        {
            UIIndicatorParticleObject obj = UIIndicatorParticleObject.Pool.GetObject();
            GameObject p = obj.gameObject;
            p.transform.SetParent(this.gameObject.transform);
            // Every particle starts at the emitter's centre and differs only in direction.
            p.transform.localPosition = Vector3.zero;
            p.transform.localScale = new Vector3(1f, 1f, 1f);
            float dd = i * d;
            // Example: for i = 4, the direction falls between 288 and 318.
            dd += UnityEngine.Random.Range(0f, 30f);
            obj.Shot(dd);
            listParticleObject.Add(obj);
        }
    }
}
