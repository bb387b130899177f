/*
 * Animates one pooled UI indicator particle. It is smaller and slower than the clear particle and
 * damps slightly less, and it returns itself to the pool once it has shrunk away. Shot must run
 * before Update does anything.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIIndicatorParticleObject : PoolObject
{
    public static PoolManager<UIIndicatorParticleObject> Pool = null;
    public bool IsAlive = false;
    private Rigidbody2D rigid2d;
    private float speed = 4f;
    private float tScale = 1f;

    void Start()
    {
        gameObject.name = "UIIndicatorParticleObject";
        rigid2d = this.gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (IsAlive)
        {
            // Example: at speed 200, ten frames of multiplying by 0.93 leave about 97.
            rigid2d.velocity *= 0.93f;
            tScale *= 0.94f;
            Vector3 pos = transform.localScale;
            pos.x = tScale;
            pos.y = tScale;
            transform.localScale = pos;
            // Example: from a start scale of 1.0 it falls below 0.2 after 27 frames; from 0.85 it
            // takes 24 frames.
            if (tScale < 0.2f)
            {
                //ここで非アクティブ
                IsAlive = false;
                this.gameObject.SetActive(false);
                // The object is deactivated first and then handed back to the pool.
                Pool.SetObject(this.gameObject);
            }
        }
    }

    public void Shot(float direction)
    {
        if (rigid2d == null)
        {
            // Shot can run before Start, so the body is fetched here when still missing.
            rigid2d = this.gameObject.GetComponent<Rigidbody2D>();
        }
        IsAlive = true;

        // The start scale stays near 1, unlike the much larger scale of the clear particle.
        tScale = UnityEngine.Random.Range(0.85f, 1f);
        speed = UnityEngine.Random.Range(160f, 240f);
        Vector3 pos = transform.localScale;
        pos.x = tScale;
        pos.y = tScale;
        transform.localScale = pos;

        Vector3 rot = transform.eulerAngles;
        rot.z = UnityEngine.Random.Range(0f, 360f);
        transform.eulerAngles = rot;

        Vector2 velocity;

        velocity.x = MathUtils.CosEx(direction) * speed;
        velocity.y = MathUtils.SinEx(direction) * speed;

        rigid2d.velocity = velocity;
    }

    private void ReadyForUnloadScene()
    {
        Pool.SetObject(this.gameObject);
    }
}
