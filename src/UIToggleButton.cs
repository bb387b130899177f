/*
 * Button whose overlay image moves between local y 0 and 15. While interactable, a press moves the
 * overlay down, plays the button sound and sets UITouchChecker.IsButtonTouch. A release moves the
 * overlay back up, and a click invokes the serialized events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIToggleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
	//================================================================
	[SerializeField] UnityEvent m_events = new UnityEvent();
	public RectTransform OverImageRectTransform;

	private bool _interactable = true;
	private bool _isOn = true;

	public bool Interactable {
		get { return _interactable; }
		set { _interactable = value; }
	}

	/// <summary>
	/// The setter only moves the overlay, 0 when on and 15 when off. It invokes no events.
	/// </summary>
	public bool IsOn {
		get { return _isOn; }
		set {
			_isOn = value;

			Vector3 lp = this.OverImageRectTransform.localPosition;
			if( _isOn )	lp.y = 0;
			else		lp.y = 15;
			this.OverImageRectTransform.transform.localPosition = lp;
		}
	}

	//================================================================
	public void OnPointerDown( PointerEventData eventData ){
		if( _interactable ){
			Vector3 lp = this.OverImageRectTransform.localPosition;
			lp.y = 0;
			this.OverImageRectTransform.transform.localPosition = lp;

			AudioPlayer.PlaySe( Const.SE_BTN_BASIC );

			// Set on press while interactable, and cleared on every release.
			UITouchChecker.IsButtonTouch = true;
		}
	}

	/// <summary>
	/// The release always sets y to 15, the same position IsOn = false uses, whatever _isOn holds.
	/// </summary>
	public void OnPointerUp( PointerEventData eventData ){
		if( _interactable ){
			Vector3 lp = this.OverImageRectTransform.localPosition;
			lp.y = 15;
			this.OverImageRectTransform.transform.localPosition = lp;
		}
		UITouchChecker.IsButtonTouch = false;
	}

	public void OnPointerClick( PointerEventData eventData ){
		if( _interactable ){
			m_events.Invoke();
		}
	}
}
