/*
 * Animates the title logo away. Start records each piece's starting local y. HideLogo, after 0.1
 * seconds, tweens every piece 1800 units up from its start with an InQuart ease and staggered
 * delays. When the last tween finishes, the object is deactivated.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class UILogoMain : MonoBehaviour {

	public RectTransform LogoRt;
	public RectTransform CharFRt;
	public RectTransform CharI1Rt;
	public RectTransform CharL1Rt;
	public RectTransform CharL2Rt;
	public RectTransform CharSRt;
	public RectTransform CharI2Rt;
	public RectTransform CharXRt;
	public RectTransform StarsRt;

	public UnityEngine.UI.Image BaseImage;
	public UnityEngine.UI.Image PaintImage;

	public UnityEngine.UI.Image CharFImage;
	public UnityEngine.UI.Image CharI1Image;
	public UnityEngine.UI.Image CharL1Image;
	public UnityEngine.UI.Image CharL2Image;
	public UnityEngine.UI.Image CharSImage;
	public UnityEngine.UI.Image CharI2Image;
	public UnityEngine.UI.Image CharXImage;

	/// <summary>
	/// Start must run before HideLogo; otherwise the targets are measured from 0.
	/// </summary>
	private float LogoDefY;
	private float CharFDefY;
	private float CharI1DefY;
	private float CharL1DefY;
	private float CharL2DefY;
	private float CharSDefY;
	private float CharI2DefY;
	private float CharXDefY;
	private float StarsDefY;

	void Start () {
		this.LogoDefY = this.LogoRt.transform.localPosition.y;
		this.CharFDefY = this.CharFRt.transform.localPosition.y;
		this.CharI1DefY = this.CharI1Rt.transform.localPosition.y;
		this.CharL1DefY = this.CharL1Rt.transform.localPosition.y;
		this.CharL2DefY = this.CharL2Rt.transform.localPosition.y;
		this.CharSDefY = this.CharSRt.transform.localPosition.y;
		this.CharI2DefY = this.CharI2Rt.transform.localPosition.y;
		this.CharXDefY = this.CharXRt.transform.localPosition.y;
		this.StarsDefY = this.StarsRt.transform.localPosition.y;
	}

	public void HideLogo(){
		// Started by name, so renaming WaitForHideLogo breaks this call without a compile error.
		this.StartCoroutine( "WaitForHideLogo" );
	}

	private IEnumerator WaitForHideLogo(){
		yield return new WaitForSeconds( 0.1f );

		// Each delay is a multiple of del. For example, CharL1 waits 0.18 × 2.4 = 0.432 s and then
		// moves for 1.8 s.
		float moveY = 1800f;
		float del = 0.18f;
		float moveDur = 1.8f;
		float colorDur = 1.8f;

		Color32 c = FillColors.GetColor32FromName( DefinedColor.Background );

		this.StarsRt.DOLocalMoveY( this.StarsDefY + moveY, moveDur * 1.1f ).SetEase( Ease.InQuart ).SetDelay( del * 0.2f );
		this.LogoRt.DOLocalMoveY( this.LogoDefY + moveY, moveDur ).SetEase( Ease.InQuart ).SetDelay( del * 0.1f );

		this.CharFRt.DOLocalMoveY( this.CharFDefY + moveY, moveDur ).SetEase( Ease.InQuart ).SetDelay( del * 0.5f );
		this.CharI1Rt.DOLocalMoveY( this.CharI1DefY + moveY, moveDur ).SetEase( Ease.InQuart ).SetDelay( del * 1.3f );
		this.CharL1Rt.DOLocalMoveY( this.CharL1DefY + moveY, moveDur ).SetEase( Ease.InQuart ).SetDelay( del * 2.4f );
		this.CharL2Rt.DOLocalMoveY( this.CharL2DefY + moveY, moveDur * 1.1f ).SetEase( Ease.InQuart ).SetDelay( del * 3.2f );
		this.CharSRt.DOLocalMoveY( this.CharSDefY + moveY, moveDur ).SetEase( Ease.InQuart ).SetDelay( del * 2.3f );
		// This tween ends last: 0.18 × 4.7 = 0.846 s of delay plus 1.8 × 1.15 = 2.07 s of movement
		// is about 2.92 s. The next latest, CharL2, ends at about 2.56 s, so deactivating here
		// does not cut another piece short.
		this.CharI2Rt.DOLocalMoveY( this.CharI2DefY + moveY, moveDur * 1.15f ).SetEase( Ease.InQuart ).SetDelay( del * 4.7f ).OnComplete( () => {
			this.gameObject.SetActive( false );
		} );
		this.CharXRt.DOLocalMoveY( this.CharXDefY + moveY, moveDur ).SetEase( Ease.InQuart ).SetDelay( del * 3.0f );
	}
}
