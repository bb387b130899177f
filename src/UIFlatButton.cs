/*
 * Drives a flat button whose face (OverImageRt) sinks to y 0 on press, with the basic button
 * sound, and returns on release, while UITouchChecker.IsButtonTouch is raised. A click only fires
 * the Inspector events. Setting interactable restyles the button: locked greys both images halfway
 * with the face sunk, and unlocked restores the saved colors with the face at y 15.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIFlatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public Image OverImage;
	public Image BaseImage;
	public RectTransform OverImageRt;

	/// <summary>
	/// Black means the color has not been captured yet. The setter copies the real image color the
	/// first time, so repeated locks keep greying the original color.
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
					// A halfway Lerp to gray turns white (1, 1, 1) into (0.75, 0.75, 0.75).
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
			// Remembers the height before sinking, so release restores it, e.g. 15 after an
			// unlock.
			defPosY = OverImageRt.anchoredPosition.y;
			OverImageRt.anchoredPosition = new Vector3(0f,0f);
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
			m_events.Invoke ();
		}
	}
}
