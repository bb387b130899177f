/*
 * Pooled marker object; its static Pool field is its only state.
 */
using UnityEngine;

public class HoleObject : PoolObject {

	public static PoolManager<HoleObject> Pool = null;

	private void Start()
	{

	}

	private void Update()
	{

	}
}
