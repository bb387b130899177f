/*
 * Fires a radial burst of five pooled UIClearParticleObject instances from this object's origin
 * and keeps them in a list, so that ReadyForUnloadScene can hand each one back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIClearParticleEmitter : MonoBehaviour
{
    List<UIClearParticleObject> listParticleObject;
    void Start()
    {
    }

    void Update()
    {

    }
    public void Shot()
    {
        // The list is replaced on every Shot, so particles from an earlier burst are no longer
        // reachable through ReadyForUnloadScene.
        listParticleObject = new List<UIClearParticleObject>();
        Vector3 myPos = this.transform.localPosition;
        List<Particle> particles = new List<Particle>();
        // Five evenly spaced directions give 72 units between them.
        float d = 360.0f/5;
        for(int i = 0; i < 5; i++)
        {
            UIClearParticleObject obj = UIClearParticleObject.Pool.GetObject();
            GameObject p = obj.gameObject;
            p.transform.SetParent(this.gameObject.transform);
            p.transform.localPosition = Vector3.zero;
            p.transform.localScale = new Vector3(1f, 1f, 1f);
            float dd = i * d;
            // Example: for i = 2, the direction falls between 144 and 174.
            dd += UnityEngine.Random.Range(0f, 30f);
            obj.Shot(dd);
            listParticleObject.Add(obj);
        }
    }

    public void ReadyForUnloadScene()
    {
        // The list is null until Shot has run once.
        if( listParticleObject != null )
        {
            foreach( UIClearParticleObject obj in listParticleObject )
            {
                obj.ReadyForUnloadScene();
            }
            // Clearing the list means a second call returns nothing to the pool a second time.
            listParticleObject.Clear();
        }
    }
}
