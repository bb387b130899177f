/*
 * Pooled marker object whose only state is its shared static pool.
 */
using UnityEngine;

public class HoleInfObject : PoolObject {

	public static PoolManager<HoleInfObject> Pool = null;

	private void Start()
	{

	}

	private void Update()
	{

	}
}
