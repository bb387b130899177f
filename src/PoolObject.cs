/*
 * An empty MonoBehaviour base that the pooled object types derive from.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


// Poolオブジェクトの親
public class PoolObject : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
