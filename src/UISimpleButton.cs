/*
 * Provides a button with no visuals of its own. A press plays the basic sound and raises
 * UITouchChecker.IsButtonTouch, a release calls StartTouchWaiting and clears the flag, and a click
 * fires the Inspector events. Each of these happens only while the button is interactable.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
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
		}
	}


	private float defPosY = 15f;

	/// <summary>
	/// 押下時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (_interactable)
		{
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
			UITouchChecker.StartTouchWaiting ();
		}
		// The flag is cleared even when the button is locked, so a lock set during a press cannot
		// leave it raised.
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
			m_events.Invoke ();
		}
	}
}
