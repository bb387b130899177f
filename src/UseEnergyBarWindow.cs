/*
 * Runs a popup scene that asks whether to spend one energy bar. Start shows the bar count and
 * slides the window up. Yes removes a bar and plays a split-and-shrink animation through DOTween
 * callbacks and a coroutine, while No goes straight to closing. Both paths end in HideWindow,
 * which hands control back to the main game UI and unloads this scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

public class UseEnergyBarWindow : MonoBehaviour
{
	public GameObject MainCameraGo;
	public GameObject EventSystemGo;

	public RectTransform UseEnergyBarWindowRt;

	//	Windows
	public Text NumEnergyBarLabel;
	public Text ConfirmLabel;

	public UIFlatButton YesButton;
	public UIFlatButton NoButton;

	//	Tween Object
	public GameObject EnergyBar;

	public GameObject EnergyBarContent;
	public GameObject EnergyBarLeft;
	public GameObject EnergyBarRight;

	public RectTransform EnergyBarContentRt;
	public RectTransform EnergyBarLeftRt;
	public RectTransform EnergyBarRightRt;
	public EnegyBarScrapEmitter ScrapEmitter;
	public RectTransform ScrapEmitterRt;

	void Start()
	{
		if(DataManager.Instance.CurSceneName != SceneNames.GameMainScene)
		{
			MainCameraGo.SetActive(true);
			EventSystemGo.SetActive(true);
		}

		DataManager.Instance.SetSceneName(SceneNames.UseEnergyBarWindow);

		GAManager.Instance.TrackScreen(GAManager.GA_SCREEN_USE_ENERGYBAR_WINDOW);

		NumEnergyBarLabel.text = " x " + DataManager.Instance.NumEnergyBar.ToString();

		// Nothing here disables Yes, so a zero count leaves it in whatever state the scene set up.
		if(DataManager.Instance.NumEnergyBar > 0)
		{
			YesButton.interactable = true;
		}

		EnergyBar.SetActive (true);

		EnergyBarContent.SetActive (false);
		EnergyBarLeft.SetActive (false);
		EnergyBarRight.SetActive (false);

		// Restores the unsplit layout: a 500-wide strip with both end pieces at rest, ready for
		// the Yes animation.
		EnergyBarContentRt.sizeDelta = new Vector2 (500, 144);
		EnergyBarLeftRt.anchoredPosition = new Vector3 (-151, 37, 0);
		EnergyBarRightRt.anchoredPosition = new Vector3 (149, 37, 0);

		UseEnergyBarWindowRt.DOAnchorPosY(0.0f, 0.45f).SetEase(Ease.OutExpo);
	}

	public void OnClickYesButton()
	{
		// The count drops at once, but the label only refreshes in WaitForEatingEnergyBar, after
		// the bite.
		DataManager.Instance.NumEnergyBar -= 1;

		YesButton.interactable = false;
		NoButton.interactable = false;

		EnergyBar.SetActive (false);

		EnergyBarContent.SetActive (true);
		EnergyBarLeft.SetActive (true);
		EnergyBarRight.SetActive (true);

		EnergyBarLeftRt.DOLocalMoveX(-630, 0.4f).SetEase(Ease.InQuart);
		// Both tweens run 0.4 s, so the right one's completion is enough to start the next stage.
		EnergyBarRightRt.DOLocalMoveX(630, 0.4f).SetEase(Ease.InQuart).OnComplete(()=> {

			EnergyBarLeft.SetActive (false);
			EnergyBarRight.SetActive (false);

			GUIManager.Instance.OnUseEnergyBar();

			ScrapEmitterRt.DOLocalMoveX(203, 1.5f).SetEase(Ease.InOutQuad);
			// This 1.5 s shrink from 500 to 0 matches the coroutine's 0.1 + 0.9 + 0.5 s of waits,
			// so the window closes as the bar empties.
			EnergyBarContentRt.DOSizeDelta(new Vector2(0, 144), 1.5f).SetEase(Ease.InOutQuad);

			StartCoroutine("WaitForEatingEnergyBar");
		});

		GAManager.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_ENERGYBAR_EAT);
	}

	IEnumerator WaitForEatingEnergyBar()
	{
		yield return new WaitForSeconds (0.1f);

		ScrapEmitter.StartEmit ();

		yield return new WaitForSeconds (0.9f);

		NumEnergyBarLabel.text = " x " + DataManager.Instance.NumEnergyBar.ToString();

		ScrapEmitter.EndEmit ();

		yield return new WaitForSeconds (0.5f);

		HideWindow ();
	}

	void HideWindow()
	{
		// The scene unload comes last because it removes this window, so the main game state is
		// restored first.
		UseEnergyBarWindowRt.DOAnchorPosY(-1200, 0.4f).SetEase(Ease.InQuart).OnComplete(()=> {

			GAManager.Instance.TrackScreen(GAManager.GA_SCREEN_PLAY_STAGE);

			DataManager.Instance.SetSceneName(SceneNames.GameMainScene);

			GUIManager.Instance.ActivateGameMainUI();

			UITouchChecker.StartTouchWaiting();

			ScrapEmitter.ReadyForUnloadScene();

			SceneManager.UnloadScene(SceneNames.UseEnergyBarWindow);

		});
	}

	public void OnClickNoButton()
	{
		YesButton.interactable = false;
		NoButton.interactable = false;

		// No bar is spent on this path.
		HideWindow();

		GAManager.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_ENERGYBAR_CANCEL);
	}
}
