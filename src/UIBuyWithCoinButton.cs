/*
 * Drives a purchase button. A press sinks the face (OverImageRt) to y 0 and raises
 * UITouchChecker.IsButtonTouch. A release puts the face back and clears the flag, and a click
 * plays the cash-register sound and fires the Inspector events. Setting interactable also restyles
 * the button: locked greys both images halfway and leaves the face sunk, and unlocked restores the
 * saved colors with the face at y 15.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBuyWithCoinButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public Image OverImage;
	public Image BaseImage;
	public RectTransform OverImageRt;

	/// <summary>
	/// Black marks a color not captured yet. The setter copies each image's real color on its first
	/// run, so later locks grey the original color, not an already greyed one.
	/// </summary>
	private Color DefOverColor = Color.black;
	private Color DefBaseColor = Color.black;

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
			if (OverImage != null && DefOverColor == Color.black)
			{
				DefOverColor = OverImage.color;
			}
			if (BaseImage != null && DefBaseColor == Color.black)
			{
				DefBaseColor = BaseImage.color;
			}

			if (_interactable)
			{
				if (OverImage != null)
				{
					OverImageRt.anchoredPosition = new Vector3(0f, 15f);
					OverImage.color = DefOverColor;
				}
				if (BaseImage != null)
				{
					BaseImage.color = DefBaseColor;
				}
			}
			else
			{
				if (OverImage != null)
				{
					OverImageRt.anchoredPosition = new Vector3(0f, 0f);
					// Lerp at 0.5 mixes evenly with gray, so a white face (1, 1, 1) becomes (0.75,
					// 0.75, 0.75).
					OverImage.color = Color.Lerp (DefOverColor, Color.gray, 0.5f);
				}
				if (BaseImage != null)
				{
					BaseImage.color = Color.Lerp (DefBaseColor, Color.gray, 0.5f);
				}
			}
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
			// Saves the current height so that release returns the face to where it was, e.g. 15
			// after an unlock.
			defPosY = OverImageRt.anchoredPosition.y;
			OverImageRt.anchoredPosition = new Vector3(0f,0f);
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
			OverImageRt.anchoredPosition = new Vector3 (0f, defPosY);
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
			AudioPlayer.PlaySe(Const.SE_BTN_CASH_REGISTER);
			m_events.Invoke ();
		}
	}
}
