/*
 * Drives one hint card. Init(hintId) picks the card's sprite, localized title and base tint, and
 * moves the tag and info panels back to their lowered start. A press plays a button sound. The
 * first click disables the card, raises the tag, tints both images, calls
 * CellParent.CellClickHandler and slides the info panel up. DoRandomChoice arms Update, which
 * cycles random sprites for a length set by HintId and then settles on a fixed final sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;

public class HintCell : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler 
{
	private readonly Color32 ColorLight = new Color32 (215, 239, 228, 255);
	private readonly Color32 ColorDark = new Color32 (212, 17, 23, 255);
	private readonly Color32 ColorManatee = new Color32 (80, 64, 94, 255);

	/// <summary>
	/// Read by index: Init reads 0–4 and SetFill6Sp reads 5–8, so at least nine sprites are needed.
	/// SetRandomSp draws from the whole list.
	/// </summary>
	public List<Sprite> ListBigCharImages;

	public Image BitCharImage;
	public Image BaseImage;

	public RectTransform TapMeRt;
	public RectTransform InfoRt;

	public Text InfoLabel;

	public int HintId;
	private Color32 targetBaseColor;

	//	パレント保持
	public HintWindow CellParent;

	/// <summary>
	/// Gates every pointer handler. OnPointerClick clears it and nothing in this class sets it
	/// back, so each card reacts to one click.
	/// </summary>
	private bool _interactable = true;
	private bool isRandomChoice;
	private int randomCnt;
	private int changeSpCnt;
	private int maxChangeSpCnt;

	private float defPosY = 15f;

	// Use this for initialization
	void Start () 
	{
	}

	public void Init(int hintId)
	{
		HintId = hintId;

		TapMeRt.anchoredPosition = new Vector3(47f, 0f); // set bottom
		InfoRt.anchoredPosition = new Vector3(92f, -215f); // set bottom
		
		Sprite sp;
		string title;
		switch(HintId)
		{
		case 0:
			sp = ListBigCharImages[0];
			title = Localizer.GetLocalizedString(LocalizeKeys.HintWindow_ClearCondition);
			break;
		case 1:
			sp = ListBigCharImages[1];
			title = Localizer.GetLocalizedString(LocalizeKeys.HintWindow_Hint0);
			break;
		case 2:
			sp = ListBigCharImages[2];
			title = Localizer.GetLocalizedString(LocalizeKeys.HintWindow_Hint1);
			break;
		case 3:
			sp = ListBigCharImages[3];
			title = Localizer.GetLocalizedString(LocalizeKeys.HintWindow_GameOverCondition0);
			break;
		case 4:
			sp = ListBigCharImages[4];
			title = Localizer.GetLocalizedString(LocalizeKeys.HintWindow_GameOverCondition1);
			break;
		default:
			sp = ListBigCharImages[4];
			title = Localizer.GetLocalizedString(LocalizeKeys.HintWindow_GameOverCondition1);
			break;
		}
		// t = hintId/4 runs from 0 to 1 over ids 0–4: id 0 gives ColorManatee, id 2 the midpoint
		// and id 4 ColorDark. Color32.Lerp clamps t, so higher ids also give ColorDark.
		targetBaseColor = Color32.Lerp(ColorManatee, ColorDark, hintId/4f);

		BitCharImage.sprite = sp;
		// Sizes the image to the sprite's native pixels, bounds in units times pixels per unit;
		// for example, 2.56 units at 100 ppu gives 256.
		BitCharImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.bounds.size.x * sp.pixelsPerUnit, 
		                                                                   sp.bounds.size.y * sp.pixelsPerUnit);

		InfoLabel.text = title;
	}


	public bool interactable 
	{
		get 
		{
			return _interactable;
		}
		set
		{
			_interactable = value;		
		}
	}
	
	public void OnPointerDown (PointerEventData eventData)
	{
		if(_interactable){
			//SE再生
			AudioPlayer.PlaySe(Const.SE_BTN_BASIC);
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if(_interactable){
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if(_interactable){
			interactable = false;
			// TapMeRt rises to 190 over 0.2 s, and only then are the images tinted and CellParent
			// told. InfoRt's 0.2 s delay starts its rise from -215 to 0 as the tag leaves.
			TapMeRt.DOAnchorPosY( 190f, 0.2f, false )
				.SetEase(Ease.InBack)
				.OnComplete( () => 
			                 { 
				BitCharImage.DOColor(ColorLight, 0.14f);
				BaseImage.DOColor(targetBaseColor, 0.14f);

				CellParent.CellClickHandler();
			});	

			InfoRt.DOAnchorPosY( 0f, 0.3f, false ).SetDelay(0.2f).SetEase(Ease.OutBack);
		}
	}

	#region 決定が出る時の演出

	public void DoRandomChoice()
	{
		randomCnt = 0;
		changeSpCnt = 0;

		maxChangeSpCnt = HintId * 5 + 8;

		isRandomChoice = true;
	}

	void Update()
	{
		if(isRandomChoice){
			randomCnt ++;
			// Swaps every third frame and stops once changeSpCnt passes the max. HintId 2 (max 18)
			// shows 19 random sprites over 57 frames before SetFill6Sp, so the duration follows
			// frame rate.
			if(randomCnt % 3 == 0)
			{
				SetRandomSp();

				changeSpCnt ++;

				if(changeSpCnt > maxChangeSpCnt)
				{
					isRandomChoice = false;
					SetFill6Sp();
				}
			}
		}
	}

	private void SetRandomSp()
	{
		Sprite sp = ListBigCharImages[Random.Range(0, ListBigCharImages.Count)];
		BitCharImage.sprite = sp;
		BitCharImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.bounds.size.x * sp.pixelsPerUnit, 
		                                                                   sp.bounds.size.y * sp.pixelsPerUnit);
	}

	private void SetFill6Sp()
	{
		Sprite sp;
		// Final sprite per id: 0 uses 6, 1 uses 7, 2 and 3 use 8, and 4 or any other id uses 5.
		switch(HintId)
		{
		case 0:
			sp = ListBigCharImages[6];
			break;
		case 1:
			sp = ListBigCharImages[7];
			break;
		case 2:
			sp = ListBigCharImages[8];
			break;
		case 3:
			sp = ListBigCharImages[8];
			break;
		case 4:
			sp = ListBigCharImages[5];
			break;
		default:
			sp = ListBigCharImages[5];
			break;
		}
		BitCharImage.sprite = sp;
		BitCharImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.bounds.size.x * sp.pixelsPerUnit, 
		                                                                   sp.bounds.size.y * sp.pixelsPerUnit);
	}
	#endregion

}
