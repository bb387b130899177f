/*
 * A CubeBase subclass with its own static pool and no per-frame behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StaticCubeObject : CubeBase
{
    public static PoolManager<StaticCubeObject> Pool = null;
    

    void Start()
    {
    }

    void Update()
    {
    }
}
