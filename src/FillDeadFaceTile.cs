/*
 * Pooled sprite tile that DOTween fades from transparent to opaque over 0.3 seconds, then runs a
 * callback.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using MoreMountains.Tools;
using UnityEngine;

public class FillDeadFaceTile : PoolObject {

	public SpriteRenderer SpRenderer;

	public static PoolManager<FillDeadFaceTile> Pool = null;

	private void Start() {

	}

	private void Update() {

	}

	/// <summary>
	/// 画（カメ画のスプライトレンダラー）のアルファ値を0にしてからアルファ上がるで表示
	/// </summary>
	public void AlphaIn(System.Action OnCompAction) {
		SpRenderer.color = new Color32(255, 255, 255, 0);
		// OnCompAction is invoked directly, so it must not be null.
		SpRenderer.DOFade(1f, 0.3f).OnComplete(() => {
			OnCompAction();
		});
	}
}
