using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Button that shows pressed and released states by swapping sprites, and shows disabled by halving
/// alpha.
/// </summary>
public class UISwapButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public Image TargetImage;
	public Sprite ButtonSpriteDefault;
	public Sprite ButtonSpritePress;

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
				if (TargetImage != null)
				{
					// Only the alpha is changed, so any tint set elsewhere is kept.
					var depColor = TargetImage.color;
					depColor.a = 1f;
					TargetImage.color = depColor;
				}
			}
			else
			{
				if (TargetImage != null)
				{
					var depColor = TargetImage.color;
					depColor.a = 0.5f;
					TargetImage.color = depColor;
				}
			}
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
			if (TargetImage != null)
			{
				// Both sprites must be assigned; a missing one leaves the image blank while
				// pressed or after release.
				TargetImage.sprite = ButtonSpritePress;
			}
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
			if (TargetImage != null)
			{
				TargetImage.sprite = ButtonSpriteDefault;
			}
			// The touch flag is cleared after this on every release, as on the other buttons.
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
