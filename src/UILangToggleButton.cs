/*
 * Makes a selectable toggle option. IsOn true shows it pressed, with the face at y 0, and fades it
 * to the selected color; false raises it to y 15 with the default color. Press, release and click
 * only react while it is interactable and not already on, so tapping the chosen option does
 * nothing. A click fires m_events with the argument 0.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UILangToggleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public Image OverImage;
	public RectTransform OverImageRt;
	public Color DefaulutOverImageColor;
	public Color SelectedOvarImageColor;

	[System.Serializable]
	public class DemoCallback : UnityEngine.Events.UnityEvent<int> {}

	[SerializeField]
	private DemoCallback m_events = new DemoCallback();

	private bool _interactable = true;
	/// <summary>
	/// 操作ロックの切り替え
	/// </summary>
	public bool Interactable {
		get {
			return _interactable;
		}
		set {
			_interactable = value;
		}
	}

	private bool _isOn = true;
	public bool IsOn
	{
		get {
			return _isOn;
		}
		set {
			_isOn = value;
			if (_isOn)
			{
				OverImageRt.anchoredPosition = new Vector3(0f, 0f);
				// Only the selected color is tweened, over 0.1 s; turning off sets the default
				// color at once.
				OverImage.DOColor (SelectedOvarImageColor, 0.1f);
			}
			else
			{
				OverImageRt.anchoredPosition = new Vector3(0f, 15f);
				OverImage.color = DefaulutOverImageColor;
			}
		}
	}

	/// <summary>
	/// 押下時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
		// Only an unselected option sinks and plays the sound when pressed.
		if (_interactable && !_isOn)
		{
			OverImageRt.anchoredPosition = new Vector3(0f, 0f);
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
		if (_interactable && !_isOn)
		{
			OverImageRt.anchoredPosition = new Vector3(0f, 15f);
		}
		UITouchChecker.IsButtonTouch = false;
	}

	/// <summary>
	/// クリック時の動作
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (_interactable && !_isOn)
		{
			// This always passes 0, so listeners cannot tell toggles apart from the value alone.
			m_events.Invoke (0);
		}
	}
}
