/*
 * Animates a shop button built from a bar (BarImageRt) and a backing shape (MattImageRt).
 * StartAttention can begin a bounce loop that lifts the bar, waits, drops it and repeats. Presses
 * push the bar down, and a tap ends the loop. Setting interactable slides both parts in, or stops
 * any bounce and hides them.
 */
using System.Collections;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIShopButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public RectTransform BarImageRt;
	public RectTransform MattImageRt;

	private Vector2 touchDownPos = new Vector2 (42, 49.5f);
	private Vector2 attenPos = new Vector2 (29.3f, 33.4f);
	private Vector2 defPofs = new Vector2 (20, 20.7f);
	/// <summary>
	/// This evaluates to (-132, -177), the hidden bar position used when the button is locked.
	/// </summary>
	private Vector2 hidePofs = new Vector2 (-196 + 64, -217 + 40);
	private Vector2 shrinkSize = new Vector2 (0f, 0f);
	private Vector2 defSize = new Vector2 (240f, 240f);

	[SerializeField]
	private UnityEngine.Events.UnityEvent m_events = new UnityEngine.Events.UnityEvent();

	private bool _interactable = true;
	/// <summary>
	/// 操作ロックの切り替え
	/// </summary>
	public bool interactable {
		get {
			return _interactable;
		}
		set {
			_interactable = value;
			if (_interactable)
			{
				BarImageRt.DOAnchorPos (defPofs, 0.4f).SetEase (Ease.OutExpo);
				MattImageRt.DOSizeDelta (defSize, 0.4f).SetEase (Ease.OutExpo);
			}
			else
			{
				// The tweens are killed without completing them, so their OnComplete callbacks
				// never queue another bounce step.
				DOTween.Kill(BarImageRt,false);
				DOTween.Kill(MattImageRt,false);
				StopCoroutine("WaitForBarDown");
				StopCoroutine("WaitForBarUp");
				BarImageRt.DOAnchorPos (hidePofs, 0.3f).SetEase (Ease.InExpo);
				MattImageRt.DOSizeDelta (shrinkSize, 0.3f).SetEase (Ease.InBack);
			}
		}
	}

	private bool isAttenAnim = false;
	private bool isPointerDown = false;
	private bool isTapped = false;

	public void StartAttention()
	{
		isTapped = false;

		isAttenAnim = false;
		// The loop runs only while this DataManager flag is set. Otherwise isAttenAnim stays
		// false, and releasing the button will not start bouncing.
		if (DataManager.Instance.IsShowSuggestPopup == true)
		{
			isAttenAnim = true;
			StartCoroutine ("WaitForBarUp");
		}
	}

	// 浮かせる
	private void BarUp ()
	{
		DOTween.Kill(BarImageRt,false);
		BarImageRt.DOAnchorPos (attenPos, 0.2f).SetEase (Ease.OutExpo).OnComplete ( ()=> 
			{
				// Each step checks that the pointer is up and the object is active, since
				// StartCoroutine fails on an inactive object. One cycle takes about 1.0 + 0.2 +
				// 0.8 + 0.3 = 2.3 s.
				if( !isPointerDown && this.gameObject.activeInHierarchy)
				{
					StartCoroutine ("WaitForBarDown");
				}
			});
	}

	// 戻す
	private void BarDown ()
	{
		BarImageRt.DOAnchorPos (defPofs, 0.3f).SetEase (Ease.OutBounce).OnComplete ( ()=> 
			{
				if( !isPointerDown && this.gameObject.activeInHierarchy)
				{
					StartCoroutine ("WaitForBarUp");
				}
			});
	}

	private IEnumerator WaitForBarDown ()
	{
		yield return new WaitForSeconds (0.8f);
		BarDown ();
	}

	private IEnumerator WaitForBarUp ()
	{
		yield return new WaitForSeconds (1.0f);
		BarUp ();
	}


	/// <summary>
	/// 押下時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (_interactable)
		{
			isPointerDown = true;
			// Killing the bar tween drops its OnComplete callback, which pauses the loop while the
			// button is held.
			DOTween.Kill(BarImageRt,false);
			BarImageRt.DOAnchorPos (touchDownPos, 0.1f).SetEase (Ease.OutExpo);
			AudioPlayer.PlaySe(Const.SE_BTN_BASIC);
			UITouchChecker.IsButtonTouch = true;
		}
	}

	/// <summary>
	/// 押上時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (_interactable)
		{
			isPointerDown = false;
			BarImageRt.DOAnchorPos (defPofs, 0.03f).SetEase (Ease.InQuad).OnComplete ( ()=> 
				{
					// Unity sends the click right after pointer-up, before this 0.03 s tween ends,
					// so a real tap has already set isTapped and the loop stays stopped. A press
					// dragged off the button gets no click, so bouncing resumes.
					if( isAttenAnim && !isTapped)
					{
						StartCoroutine ("WaitForBarDown");
					}
				});
			UITouchChecker.StartTouchWaiting ();
		}
		UITouchChecker.IsButtonTouch = false;
	}

	/// <summary>
	/// クリック時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (_interactable)
		{
			isTapped = true;
			m_events.Invoke ();
		}
	}
}
