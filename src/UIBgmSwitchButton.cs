/*
 * Runs an on/off switch for background music. A press lowers the face (OverImageRt) and plays the
 * button sound, and a release raises it again. A click flips the setting, stores it in
 * DataManager, slides the knob (ButtonRt) to x -90 for on or 90 for off, and logs the choice
 * through GAManager. UITouchChecker.IsButtonTouch is raised while the switch is held. After each
 * click, input is locked until Activate or OnDisable lifts the lock. SetEnablePlayBgm places the
 * knob from a stored value without saving or logging anything.
 */
using System.Collections;
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

public class UIBgmSwitchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public RectTransform OverImageRt;
	public RectTransform ButtonRt;

	/// <summary>
	/// Starts true and only matches the stored setting once SetEnablePlayBgm has been called.
	/// </summary>
	private bool enablePlayBgm = true;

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


	/// <summary>
	/// スイッチボタンのセット
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetEnablePlayBgm(bool enable)
	{
		enablePlayBgm = enable;
		if (enablePlayBgm)
		{
			ButtonRt.DOAnchorPosX(-90f, 0.3f).SetEase (Ease.OutExpo);
			// The x value is also written straight into localPosition, so the knob stands at -90
			// at once.
			Vector3 vec3 = ButtonRt.localPosition;
			vec3.x = -90f;
			ButtonRt.transform.localPosition = vec3;
		}
		else
		{
			// The off side is only snapped into place, with no tween.
			Vector3 vec3 = ButtonRt.localPosition;
			vec3.x = 90f;
			ButtonRt.transform.localPosition = vec3;
		}
	}


	/// <summary>
	/// 押下時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (_interactable)
		{
			Vector3 vec3 = OverImageRt.localPosition;
			vec3.y = 0f;
			OverImageRt.transform.localPosition = vec3;

			AudioPlayer.PlaySe (Const.SE_BTN_BASIC);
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
			Vector3 vec3 = OverImageRt.localPosition;
			vec3.y = 15f;
			OverImageRt.transform.localPosition = vec3;

			UITouchChecker.StartTouchWaiting ();
		}
		// This runs outside the guard, so the flag drops even if the switch was locked between
		// press and release.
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
			// 連打防止で少し操作ロック
			m_events.Invoke ();

			enablePlayBgm = ! enablePlayBgm;
			// The flipped value is saved at once, e.g. on becomes off, before the knob starts to
			// move.
			DataManager.Instance.EnablePlayBgm = enablePlayBgm;

			// The lock starts before the 0.3 s slide, and Activate lifts it after 0.32 s, just
			// after the slide ends. A second tap therefore cannot reverse the knob partway through
			// the slide.
			_interactable = false;
			if (enablePlayBgm)
			{
				ButtonRt.DOAnchorPosX(-90f, 0.3f).SetEase (Ease.OutExpo);
				GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_BGM_ON);
			}
			else
			{
				ButtonRt.DOAnchorPosX(90f, 0.3f).SetEase (Ease.OutExpo);
				GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_BGM_OFF);
			}
			StartCoroutine ("Activate");
		}
	}
	private IEnumerator Activate()
	{
		yield return new WaitForSeconds (0.32f);
		_interactable = true;
	}
	// Hiding the switch stops Activate, so the lock it would lift is lifted here.
	void OnDisable()
	{
		_interactable = true;
	}
}
