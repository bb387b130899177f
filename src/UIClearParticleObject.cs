/*
 * Animates one pooled UI particle. Shot gives it a random large scale, a random spin and a
 * velocity in the given direction on its Rigidbody2D. Update then damps the velocity and shrinks
 * the scale each frame until it drops below 0.2, at which point the object hides. The particle
 * goes back to the pool only through ReadyForUnloadScene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIClearParticleObject : PoolObject
{
    public static PoolManager<UIClearParticleObject> Pool = null;
    public bool IsAlive = false;
    private Rigidbody2D rigid2d;
    private float speed = 5f;
    private float tScale = 1f;

    void Start()
    {
        gameObject.name = "UIClearParticle";
        rigid2d = this.gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (IsAlive)
        {
            // Each frame keeps 92 percent of the velocity.
            rigid2d.velocity *= 0.92f;
            tScale *= 0.94f;
            Vector3 pos = transform.localScale;
            pos.x = tScale;
            pos.y = tScale;
            transform.localScale = pos;
            // Example: from a start scale of 5.0 it takes 53 frames of multiplying by 0.94 to fall
            // below 0.2; from 6.4 it takes 57 frames.
            if (tScale < 0.2f)
            {
                //ここで非アクティブ
                IsAlive = false;
                this.gameObject.SetActive(false);
            }
        }
    }

    public void Shot(float direction)
    {
        // Shot can run before Start has fetched the body, so the body is fetched here when still
        // missing.
        if (rigid2d == null)
        {
            rigid2d = this.gameObject.GetComponent<Rigidbody2D>();
        }
        IsAlive = true;

        tScale = UnityEngine.Random.Range(5.0f, 6.4f);
        speed = UnityEngine.Random.Range(400f, 480f);
        Vector3 pos = transform.localScale;
        pos.x = tScale;
        pos.y = tScale;
        transform.localScale = pos;

        Vector3 rot = transform.eulerAngles;
        // The spin is random and independent of the direction of travel.
        rot.z = UnityEngine.Random.Range(0f, 360f);
        transform.eulerAngles = rot;

        Vector2 velocity;

        // direction uses the same units the emitter spreads over 360.
        velocity.x = MathUtils.CosEx(direction) * speed;
        velocity.y = MathUtils.SinEx(direction) * speed;

        rigid2d.velocity = velocity;
    }

    public void ReadyForUnloadScene()
    {
        // The object goes back to the pool without IsAlive or its active state being changed here.
        Pool.SetObject(this.gameObject);
    }
}
