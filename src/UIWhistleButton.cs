/*
 * Button that issues whistle calls from a limited count. Init shows it only when stage 3 has a
 * clear count above zero and resets the count to the default of one. Pressing scales the image up,
 * and release scales it back and starts the touch wait in UITouchChecker. A click while
 * interactable and not facing front plays the whistle, invokes the serialized events, spends one
 * call and shrinks the button away.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.Tools;

public class UIWhistleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,IPointerClickHandler {
	public Image BaseImage;
	public RectTransform BaseImageRt;

	public RectTransform ContentHolderRt;
	
	public RectTransform LabelHolderRt;
	public RectTransform WhistleCountLabelRt;
	
	public Text WhistleCountLabel;
	public GameObject LabelHolder;

	
	[SerializeField]
	private int NumWhistleCall;
	private static int NumDefaultCall = 1;
		
	[SerializeField]
	private UnityEvent m_events = new UnityEvent();


	public void Init () {
		if (StageDataManager.GetStageNumClearCell(3) > 0) {
			gameObject.SetActive(true);
			interactable = true;
			// Count restored from the shared default of one on each Init.
			NumWhistleCall = NumDefaultCall;
			WhistleCountLabel.text = NumWhistleCall.ToString();
			
			BaseImageRt.localScale = new Vector3(1, 1, 1);
			// Restores the full size that HideAnimation shrinks to zero.
			ContentHolderRt.sizeDelta = new Vector2(280, 280);
			LabelHolder.SetActive(false);
		} else {
			gameObject.SetActive(false);
			interactable = false;
		}
	}

	public void CheckInteractable () {
		if (NumWhistleCall == 0) {
			interactable = false;
		} else {
			interactable = true;
		}
	}


	private bool _interactable = true;
	
	public bool interactable {
		get {
			return _interactable;
		}
		set {
			_interactable = value;
		}
	}
		

	public void OnPointerDown (PointerEventData eventData)
	{
		// Set even when not interactable, so the touch is kept from the game either way.
		UITouchChecker.IsButtonTouch = true;
		if (_interactable) {
			BaseImageRt.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.2f).SetEase(Ease.OutExpo);
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		UITouchChecker.IsButtonTouch = false;
		
		UITouchChecker.StartTouchWaiting();

		DOTween.Kill(BaseImageRt);
		BaseImageRt.DOScale(new Vector3(1, 1, 1), 0.07f).SetEase(Ease.InQuad);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (_interactable) {
			if (!Singleton<LevelManager>.Instance.CheckIsFaceFront()) {
				AudioPlayer.PlaySe(Const.SE_WHISTLE);
				m_events.Invoke ();
				
				NumWhistleCall--;
				// Clamped so the count never goes below zero.
				if (NumWhistleCall < 0) {
					NumWhistleCall = 0;
				}
				
				HideAnimation();
			}
		}
	}
	
	void HideAnimation () {
		// CheckInteractable can enable clicks again, but only Init restores the content size.
		interactable = false;
		
		DOTween.Kill(BaseImageRt);
		DOTween.Kill(ContentHolderRt);
		
		BaseImageRt.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f);
		
		
		ContentHolderRt.DOSizeDelta(new Vector2(0, 0), 0.3f, false).SetEase(Ease.InBack);
		
	}
}
