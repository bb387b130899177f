/*
 * A pooled scrap sprite that glides by a velocity after Shot, with the velocity shrinking each
 * frame; ReadyForUnloadScene deactivates it and gives it back to the shared static Pool.
 */
using UnityEngine;
using DG.Tweening;

public class EnegyBarScrapObject : PoolObject {

	public static PoolManager<EnegyBarScrapObject> Pool = null;

	private bool isEmit;
	private Vector2 vec = Vector2.zero;

	private void Start()
	{
		this.gameObject.name = "EnegyBarScrap";
	}

	private void Update()
	{
		if (vec.x != 0 && vec.y != 0) {
			Vector2 vec2 = (Vector2)this.gameObject.transform.localPosition;
			vec2 += vec;
			// The velocity decays by 0.78 per frame, so total travel approaches power / 0.22,
			// about 4.5 times the launch power: power 10 gives about 45.
			vec *= 0.78f;
			this.gameObject.transform.localPosition = vec2;
		}
	}

	/// <summary>
	/// ショット
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void Shot(float direction){
		isEmit = true;

		float power = Random.Range (2.0f, 10.0f);
		vec.x = MathUtils.CosEx(direction) * power;
		vec.y = MathUtils.SinEx(direction) * power;
	}

	/// <summary>
	/// シーン遷移用
	/// </summary>
	public void ReadyForUnloadScene()
	{
		this.gameObject.SetActive (false);
		Pool.SetObject (this.gameObject);
	}
}
