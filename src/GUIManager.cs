/*
 * Drives the on-screen interface for both the stage-select map and in-game play from one singleton
 * component. Awake hides everything except the logo. Stage select is then brought up through
 * ShowStageSelectUI, and play through SetMissionColorCounts followed by ShowGameUIAnimation or
 * ShowGameUI; HideGameUI and BackToStageSelect return to the map. Timed flows are built from
 * DOTween tweens and from coroutines started by name, and many popup callbacks end in
 * WaitForCamZoomOut. Touch input is blocked with InputManager.SetKillTouch at the start of these
 * flows and released by a later callback, so every path that blocks must reach a release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using MoreMountains.Tools;

/// <summary>
/// ［FILL IN THE LIFE］
/// GUI 管理
/// </summary>
public class GUIManager : Singleton<GUIManager>
{
	/// <summary>
	/// Camera that CameraZoomIn tweens to orthographic size 4.6, CameraZoomOut to 5.3, and
	/// CameraShake shakes; ConvertRenderTexToTex2D moves and retargets it for screenshots.
	/// </summary>
	public Camera MainCam;
	public UILogoMain LogoMain;

	public UIEnergyBarCounter EnergyBarCounter;
	public UICoinCounter CoinCounter;

	public UISwapButton MenuButton;

	public UISwapButton HowToButton;

	public GameObject GameHeader;

	public UISwapButton PauseButton;
	public UIMoveCounter MoveCounter;
	/// <summary>
	/// HideMoveCounterAnimation moves this to anchored y 150, and HideGameUI puts it back at y -36,
	/// so the next stage starts from the shown position.
	/// </summary>
	public RectTransform MoveCounterRt;

	public UISimpleButton EnegyBarButton;
	/// <summary>
	/// Slides between anchored y -100, where HideGameUI parks it, and y 220, where the show paths
	/// bring it when energy bars are available.
	/// </summary>
	public RectTransform EnegyBarButtonRt;

	public UIShopButton ShopButton;
	public UIWhistleButton WhistleButton;

	public UIStageIndicator StageIndicator;

	public GameObject GoStageButton;

	public UIWordPopup WordPopup;

	public UIBonusCoinHole BonusCoinHole;

	public ParticleSystem ConfettiParticle;

	public AdmobFooterBanner AdMobFooter;

	public UIStageIdBanner StageIdBanner;
	/// <summary>
	/// Stage banner rect: y 100 in the stage-select layout, tweened to 0 when a stage header
	/// appears, and to 210 by HideMission.
	/// </summary>
	public RectTransform StageBannerRt;

	public GameObject MissionHolder;
	/// <summary>
	/// Holder for the mission widgets: local y -60 in the stage-select layout, -140 once the stage
	/// header has settled, and 100 after HideMission.
	/// </summary>
	public RectTransform MissionHolderRt;
	/// <summary>
	/// Must carry a UIFillMission component, because SetMissionColorCounts reads it with
	/// GetComponent right after each Instantiate.
	/// </summary>
	public GameObject UIFillMissionPrefab;
	/// <summary>
	/// Owned by this class: SetMissionColorCounts destroys every entry and replaces the list, and
	/// the animation and count methods walk it in list order.
	/// </summary>
	public List<UIFillMission> ListUIFillMissions;

	public StageSelectLevel stageSelectLevel;

	// 開発用ラベル
	public Text PathIndexLabel;
	/// <summary>
	/// Written by both RenewDevLabel and SetMissionColorCounts, so it shows the stage id of
	/// whichever call ran last.
	/// </summary>
	public Text StageIdLabel;

	// 開発用ボタン
	public GameObject FaceButton;
	public GameObject PrefsButton;
	public GameObject GameClear1Button;
	public GameObject GameClear2Button;
	public GameObject GameClear3Button;
	public GameObject GameOverButton;
	public GameObject DumpButton;

	/// <summary>
	/// Sets the starting screen before any Start runs: only the logo is visible, and every
	/// stage-select and in-game widget stays off until a Show or Activate method turns it on.
	/// </summary>
	void Awake()
	{
		LogoMain.gameObject.SetActive(true);

		MenuButton.gameObject.SetActive(false);
		HowToButton.gameObject.SetActive(false);

		GameHeader.SetActive(false);

		PauseButton.gameObject.SetActive(false);
		MoveCounter.gameObject.SetActive(false);

		EnegyBarButton.gameObject.SetActive(false);
		StageIdBanner.gameObject.SetActive(false);
		EnergyBarCounter.gameObject.SetActive(false);
		CoinCounter.gameObject.SetActive(false);
		ShopButton.gameObject.SetActive(false);
		WhistleButton.gameObject.SetActive(false);

		BonusCoinHole.gameObject.SetActive(false);

		WordPopup.gameObject.SetActive(false);

		// The banner is parked at anchored y 100, the same value ResetGameHeaderUIPosition uses
		// for the stage-select layout.
		StageBannerRt.anchoredPosition = new Vector3(0.0f, 100.0f);
		// Developer labels and buttons are only ever switched on here; when the flag is off they
		// keep the active state the scene gives them.
		if (Const.IsShowDevelopUI)
		{
			PathIndexLabel.gameObject.SetActive(true);
			StageIdLabel.gameObject.SetActive(true);
			FaceButton.SetActive(true);
			PrefsButton.SetActive(true);
			GameClear1Button.SetActive(true);
			GameClear2Button.SetActive(true);
			GameClear3Button.SetActive(true);
			GameOverButton.SetActive(true);
			DumpButton.SetActive(true);

		}
	}

	// Use this for initialization
	void Start()
	{
		// Because this runs in Start, DataManager is read only after every Awake in the loaded
		// scene has run.
		RenewDevLabel();
	}


	//--------------------------------------------------------------------------
	public void SetMissionColorCounts(Dictionary<int, int> kMissionColorCount)
	{
		// Rebuilds the row of mission widgets, one per dictionary entry, and passes each key and
		// its value to Init. SetCurrentColors later matches these keys against ColorBinary.
		StageIdLabel.text = "StageId = " + DataManager.Instance.GetSelectedStageId().ToString();

		// reset
		foreach (UIFillMission kUIFillMission in ListUIFillMissions)
		{
			// Destroy takes effect at the end of the frame, so the old widgets may still be drawn
			// this frame, but the list is replaced at once.
			Destroy(kUIFillMission.gameObject);
		}
		ListUIFillMissions = new List<UIFillMission>();

		// Centres the row on the holder. With 3 entries, len = 1 and startX = -(86 + 1) = -87,
		// giving x = -87, -1 and 85. With 4 entries, len = 2 and startX = -(172 + 2) + 43 = -131,
		// giving -131, -45, 41 and 127.
		float stepX = 86.0f;
		int len = Mathf.FloorToInt(kMissionColorCount.Count / 2.0f);
		float startX = -(stepX * len + len);
		// An even count has no middle widget, so the start shifts right by half a step.
		if (kMissionColorCount.Count % 2 == 0)
		{
			startX += stepX * 0.5f;
		}
		Debug.LogFormat("<color=yellow>len = {0}</color>", len);
		Debug.LogFormat("<color=yellow>startX = {0}</color>", startX);

		int index = 0;

		// Widgets are placed in the order the dictionary enumerates its keys, and that order also
		// decides which widget animates last in ShowGameUIAnimation.
		foreach (int key in kMissionColorCount.Keys)
		{
			Vector3 position = new Vector3(startX + index * stepX, 0.0f, 0.0f);
			GameObject obj = Instantiate(UIFillMissionPrefab, position, Quaternion.identity);
			UIFillMission kUIFillMission = obj.GetComponent<UIFillMission>();
			kUIFillMission.Init(key, kMissionColorCount[key]);
			// SetParent keeps the world position by default, so the local position and scale are
			// set again afterwards, placing the widget relative to MissionHolder at unit scale.
			obj.transform.SetParent(MissionHolder.transform);
			obj.transform.localPosition = position; ;
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			ListUIFillMissions.Add(kUIFillMission);
			index++;
		}
	}


	//--------------------------------------------------------------------------
	public void SetCurrentColors(Dictionary<int, int> kCurrentColorCounts)
	{
		// Updates the fill count of every widget whose ColorBinary equals a key. Key 0 is skipped,
		// keys with no widget are ignored, and widgets whose colour is absent keep their previous
		// count.
		foreach (int key in kCurrentColorCounts.Keys)
		{
			if (key != 0)
			{
				foreach (UIFillMission kUIFillMission in ListUIFillMissions)
				{
					if (kUIFillMission.ColorBinary == key)
					{
						kUIFillMission.SetFillCount(kCurrentColorCounts[key]);
					}
				}
			}
		}
	}

	//--------------------------------------------------------------------------
	public void ResetCount()
	{
		// Clears the move counter and every mission fill; BackToStageSelect calls this before the
		// next stage is built.
		MoveCounter.Reset();
		ResetMissionCount();
	}

	//--------------------------------------------------------------------------
	public void SetMoveMax(int limit)
	{
		MoveCounter.SetCountMax(limit);
	}

	//--------------------------------------------------------------------------
	public void SetCountDown(int cnt)
	{
		MoveCounter.SetCountDown(cnt);
	}

	//--------------------------------------------------------------------------
	void ResetMissionCount()
	{
		foreach (UIFillMission kUIFillMission in ListUIFillMissions)
		{
			kUIFillMission.SetFillCount(0);
		}
	}

	//--------------------------------------------------------------------------
	public void RenewDevLabel()
	{
		// Developer labels showing the path index and stage id currently held by DataManager.
		PathIndexLabel.text = "PathIndex = " + DataManager.Instance.GetCurrentStageSelectPathIndicesIndex().ToString();
		StageIdLabel.text = "StageId = " + DataManager.Instance.GetSelectedStageId().ToString();
	}

	//--------------------------------------------------------------------------
	public void InitStageIndicator()
	{
		// Sets up the stage indicator and copies the stored coin and energy bar totals straight
		// into their counters, without animation.
		StageIndicator.Init();
		CoinCounter.SetNumCoin(DataManager.Instance.NumCoin);
		EnergyBarCounter.SetNumBar(DataManager.Instance.NumEnergyBar);
	}

	//--------------------------------------------------------------------------
	public void RenewStageIndicator()
	{
		StageIndicator.RenewLabel();
	}

	//--------------------------------------------------------------------------
	public void OnClickPauseButton()
	{
		// Like the other click handlers, this first calls UITouchChecker.StartTouchWaiting, then
		// opens its window only when DataManager reports the matching scene. The window loads
		// additively, so the game scene stays loaded underneath.
		UITouchChecker.StartTouchWaiting();
		if (DataManager.Instance.CurSceneName == SceneNames.GameMainScene)
		{
			SceneManager.LoadScene(SceneNames.PauseWindow, LoadSceneMode.Additive);
		}
	}


	//--------------------------------------------------------------------------
	public void OnClickMenuButton()
	{
		UITouchChecker.StartTouchWaiting();
		// Both stage-select buttons are hidden and made non-interactable before the window loads,
		// which stops further taps on them; ActivateStageSelectUI turns them back on.
		MenuButton.gameObject.SetActive(false);
		MenuButton.interactable = false;

		HowToButton.gameObject.SetActive(false);
		HowToButton.interactable = false;

		if (DataManager.Instance.CurSceneName == SceneNames.StageSelectScene)
		{
			SceneManager.LoadScene(SceneNames.MenuWindow, LoadSceneMode.Additive);
		}
	}

	//--------------------------------------------------------------------------
	public void OnClickHintButton()
	{
		UITouchChecker.StartTouchWaiting();
		MenuButton.gameObject.SetActive(false);
		MenuButton.interactable = false;

		HowToButton.gameObject.SetActive(false);
		HowToButton.interactable = false;

		if (DataManager.Instance.CurSceneName == SceneNames.StageSelectScene)
		{
			SceneManager.LoadScene(SceneNames.HintWindow, LoadSceneMode.Additive);
		}
	}

	//--------------------------------------------------------------------------
	public void OnClickShopButton()
	{
		// Unlike the menu and hint handlers, the buttons stay visible but non-interactable here,
		// and the shop window loads after a 0.3 s delay in a coroutine started by name.
		UITouchChecker.StartTouchWaiting();
		MenuButton.interactable = false;
		HowToButton.interactable = false;
		ShopButton.interactable = false;
		StartCoroutine("WaitForMoveShopScene");
	}

	IEnumerator WaitForMoveShopScene()
	{
		yield return new WaitForSeconds(0.3f);
		// The scene is checked after the wait, so if the scene changes during the 0.3 s the shop
		// window is not opened.
		if (DataManager.Instance.CurSceneName == SceneNames.StageSelectScene)
		{
			SceneManager.LoadScene(SceneNames.ShopWindow, LoadSceneMode.Additive);
		}
	}

	//--------------------------------------------------------------------------
	public void OnClickEnergyBarButton()
	{
		UITouchChecker.StartTouchWaiting();
		// The game buttons are made non-interactable, then the energy bar button slides down to y
		// -100 over 0.4 s. The window loads only when that tween completes and the game scene is
		// still current.
		DeactivateGameMainUI();
		EnegyBarButtonRt
			.DOAnchorPosY(-100.0f, 0.4f)
			.SetEase(Ease.InBack)
			.OnComplete(() =>
			{
				if (DataManager.Instance.CurSceneName == SceneNames.GameMainScene)
				{
					SceneManager.LoadScene(SceneNames.UseEnergyBarWindow, LoadSceneMode.Additive);
				}
			});
	}


	//--------------------------------------------------------------------------
	public void InvisibleStageSelectUI()
	{
		// Hides the stage-select widgets and disables their buttons; the callers handle the Go
		// button and the stage indicator separately.
		Debug.Log("UI InvisibleStageSelectUI");
		MenuButton.interactable = false;
		MenuButton.gameObject.SetActive(false);

		HowToButton.interactable = false;
		HowToButton.gameObject.SetActive(false);

		EnergyBarCounter.gameObject.SetActive(false);
		CoinCounter.gameObject.SetActive(false);
		ShopButton.gameObject.SetActive(false);
	}

	//--------------------------------------------------------------------------
	public void ActivateStageSelectUI()
	{
		Debug.Log("UI ActivateStageSelectUI");
		// Counterpart of InvisibleStageSelectUI. It turns the stage-select widgets back on and
		// restarts the shop button's attention effect, and WaitForCamZoomOut and the stage-confirm
		// No callback call it again.
		MenuButton.interactable = true;
		MenuButton.gameObject.SetActive(true);

		HowToButton.interactable = true;
		HowToButton.gameObject.SetActive(true);

		EnergyBarCounter.gameObject.SetActive(true);
		CoinCounter.gameObject.SetActive(true);

		ShopButton.interactable = true;
		ShopButton.gameObject.SetActive(true);
		ShopButton.StartAttention();
	}

	//--------------------------------------------------------------------------
	public void ActivateGameMainUI()
	{
		Debug.Log("UI ActivateGameMainUI DataManager.Instance.NumEnergyBar = " + DataManager.Instance.NumEnergyBar);
		PauseButton.interactable = true;
		PauseButton.gameObject.SetActive(true);

		// The whistle button decides its own interactability.
		WhistleButton.CheckInteractable();

		// With at least one energy bar, the button is shown and slid up to anchored y 220 over
		// 0.45 s; with none, it is hidden and disabled.
		if (DataManager.Instance.NumEnergyBar > 0)
		{
			EnegyBarButton.interactable = true;
			EnegyBarButton.gameObject.SetActive(true);
			Debug.Log("EnegyBarButtonRt.transform.position.y = " + EnegyBarButtonRt.transform.position.y);
			if (DataManager.Instance.NumEnergyBar > 0)
			{
				EnegyBarButtonRt
					.DOAnchorPosY(220.0f, 0.45f)
					.SetEase(Ease.OutBack);
			}
		}
		else
		{
			EnegyBarButton.interactable = false;
			EnegyBarButton.gameObject.SetActive(false);
		}
	}

	//--------------------------------------------------------------------------
	public void DeactivateGameMainUI()
	{
		Debug.Log("UI DeactivateGameMainUI");

		// Only interactability is switched off here; the buttons stay visible.
		PauseButton.interactable = false;

		EnegyBarButton.interactable = false;

		WhistleButton.interactable = false;
	}

	//--------------------------------------------------------------------------
	public void ShowGameUIAnimation()
	{
		Debug.Log("ShowGameUIAnimation");

		// The header comes on at once. The pause button and move counter stay hidden until the
		// last mission widget finishes its drop, and the energy bar and whistle buttons stay
		// hidden until WaitForShowConditionLabel.
		GameHeader.SetActive(true);

		PauseButton.gameObject.SetActive(true);
		MoveCounter.gameObject.SetActive(true);

		PauseButton.gameObject.SetActive(false);
		MoveCounter.gameObject.SetActive(false);

		EnegyBarButton.gameObject.SetActive(false);
		WhistleButton.gameObject.SetActive(false);

		// Every mission widget starts at local y 120 before its drop.
		foreach (UIFillMission kUIFillMission in ListUIFillMissions)
		{
			Vector3 UpPosition = kUIFillMission.gameObject.transform.localPosition;
			UpPosition.y = 120.0f;
			kUIFillMission.gameObject.transform.localPosition = UpPosition;
		}

		// Widget i gets a delay of 0.78 + 0.2·i, so three widgets are given 0.78, 0.98 and 1.18 s.
		// Each drops to y -390 over 0.65 s and returns to 0 over 0.45 s, while its fill image
		// stretches to 128 x 1300 and shrinks back to 128 x 128.
		float delay = 0.78f;

		for (int i = 0; i < ListUIFillMissions.Count; i++)
		{
			UIFillMission kUIFillMission = ListUIFillMissions[i];

			Sequence kSequenceMission = DOTween.Sequence();
			kSequenceMission.Append(kUIFillMission.gameObject.transform.DOLocalMoveY(-390.0f, 0.65f)
				.SetDelay(delay)
				.SetEase(Ease.OutSine));

			// Only the last widget's return brings back the pause button and move counter and
			// starts the count-up, so with an empty mission list this method leaves them hidden.
			if (i == ListUIFillMissions.Count - 1)
			{
				kSequenceMission.Append(kUIFillMission.gameObject.transform.DOLocalMoveY(0.0f, 0.45f)
					.SetEase(Ease.InOutSine).OnComplete(() =>
					{
						PauseButton.interactable = true;
						PauseButton.gameObject.SetActive(true);
						MoveCounter.gameObject.SetActive(true);
						MoveCounter.DoCountUpAnimation();
					}));
			}
			else
			{
				kSequenceMission.Append(kUIFillMission.gameObject.transform.DOLocalMoveY(0.0f, 0.45f)
					.SetEase(Ease.InOutSine));
			}

			Sequence kSequenceCell = DOTween.Sequence();
			kSequenceCell.Append(kUIFillMission.FillColorImage.rectTransform.DOSizeDelta(new Vector2(128, 1300), 0.65f)
				.SetDelay(delay)
				.SetEase(Ease.OutSine));
			kSequenceCell.Append(kUIFillMission.FillColorImage.rectTransform.DOSizeDelta(new Vector2(128, 128), 0.55f)
				.SetEase(Ease.InOutSine));

			delay += 0.2f;
		}


		// Runs on its own 2.5 s timer, independent of the mission tweens.
		StartCoroutine("WaitForShowConditionLabel");
	}

	IEnumerator WaitForShowConditionLabel()
	{
		yield return new WaitForSeconds(2.5f);

		// After 2.5 s, the mission row settles at y -140 and the stage banner slides in to y 0.
		// The whistle is then initialised, and when energy bars remain the energy button slides up
		// to y 220 after 0.1 s.
		MissionHolderRt.DOLocalMoveY(-140.0f, 0.45f)
			.SetEase(Ease.OutExpo);

		StageIdBanner.gameObject.SetActive(true);
		StageIdBanner.SetStageId();
		StageBannerRt.DOAnchorPosY(0.0f, 0.45f)
			.SetEase(Ease.OutExpo);

		WhistleButton.Init();

		if (DataManager.Instance.NumEnergyBar > 0)
		{
			EnegyBarButton.gameObject.SetActive(true);
			EnegyBarButton.interactable = true;
			EnegyBarButtonRt.DOAnchorPosY(220.0f, 0.45f)
				.SetEase(Ease.OutBack)
				.SetDelay(0.1f);
		}
	}

	//--------------------------------------------------------------------------
	public void ShowGameUI()
	{
		// Non-animated form of ShowGameUIAnimation plus WaitForShowConditionLabel: every widget
		// goes straight to its final state, and the energy bar button is placed directly at (118,
		// 220).
		StageIdBanner.SetStageId();
		GameHeader.SetActive(true);
		PauseButton.gameObject.SetActive(true);
		MoveCounter.gameObject.SetActive(true);
		StageIdBanner.gameObject.SetActive(true);

		PauseButton.interactable = true;

		WhistleButton.Init();

		if (DataManager.Instance.NumEnergyBar > 0)
		{
			EnegyBarButton.gameObject.SetActive(true);
			EnegyBarButton.interactable = true;
			EnegyBarButtonRt.anchoredPosition = new Vector3(118.0f, 220.0f);
		}
	}

	//--------------------------------------------------------------------------
	public void RenewCounter()
	{
		// Copies the stored totals into the counters without animation, unlike the Do…Animation
		// methods below.
		CoinCounter.SetNumCoin(DataManager.Instance.NumCoin);
		EnergyBarCounter.SetNumBar(DataManager.Instance.NumEnergyBar);
	}

	//--------------------------------------------------------------------------
	public void HideGameUI()
	{
		// Hides the in-game widgets and puts their rects back where the show paths leave them, so
		// the next stage's show starts from a known layout.
		GameHeader.SetActive(false);
		MoveCounter.gameObject.SetActive(false);

		PauseButton.gameObject.SetActive(false);
		PauseButton.interactable = false;

		EnegyBarButton.interactable = false;
		WhistleButton.gameObject.SetActive(false);
		WhistleButton.interactable = false;

		EnegyBarButton.gameObject.SetActive(false);
		// -100 is the parked position that ActivateGameMainUI and WaitForShowConditionLabel tween
		// up from.
		EnegyBarButtonRt.anchoredPosition = new Vector3(118.0f, -100.0f);

		StageIdBanner.gameObject.SetActive(false);

		BonusCoinHole.gameObject.SetActive(false);

		StageBannerRt.localPosition =
			new Vector3(StageBannerRt.localPosition.x, 0.0f, StageBannerRt.localPosition.z);

		MissionHolderRt.localPosition =
			new Vector3(MissionHolderRt.localPosition.x, -140.0f, MissionHolderRt.localPosition.z);

		MoveCounterRt.anchoredPosition =
			new Vector2(MoveCounterRt.anchoredPosition.x, -36.0f);

		EnergyBarCounter.gameObject.SetActive(false);
		CoinCounter.gameObject.SetActive(false);
	}

	//--------------------------------------------------------------------------
	public void ShowStageSelectUI()
	{
		Debug.LogFormat("<color=yellow>ShowStageSelectUI</color>");
		// Builds the stage-select screen after the greeting popup or a return from a stage. After
		// touch is blocked, the StageDataManager flags choose among an unlock animation, a star
		// renewal or a plain indicator show.
		ResetGameHeaderUIPosition();

		MenuButton.gameObject.SetActive(true);
		HowToButton.gameObject.SetActive(true);

		ActivateStageSelectUI();

		// Blocked here; within this method, only the branch for a negative selected id releases
		// it.
		InputManager.Instance.SetKillTouch(true, "0 GUIMamager.ShowStageSelectUI");

		int selectedStageId = DataManager.Instance.GetSelectedStageId();
		int clearedStageId = StageDataManager.GetClearedStageId();
		Debug.Log("# ShowStageSelectUI StageStateManager.IsNeedIndicatorAnimation = " + StageDataManager.IsNeedIndicatorAnimation);
		Debug.Log("# ShowStageSelectUI StageStateManager.IsClearLockedStage = " + StageDataManager.IsClearLockedStage);
		Debug.Log("# ShowStageSelectUI StageStateManager.IsRenewHighScore = " + StageDataManager.IsRenewHighScore);
		Debug.Log("# ShowStageSelectUI selectedStageId = " + selectedStageId);
		Debug.Log("# ShowStageSelectUI clearedStageId = " + clearedStageId);
		Debug.Log("# StageDataManager.GetStageNumClearCell (selectedStageId) = " + StageDataManager.GetStageNumClearCell(selectedStageId));

		// A negative selected id skips all indicator work and only releases touch.
		if (selectedStageId >= 0 && clearedStageId >= -1)
		{
			if (StageDataManager.IsNeedIndicatorAnimation)
			{
				// 解禁
				if (StageDataManager.IsClearLockedStage)
				{
					// The flag is cleared before branching, so the unlock sequence plays once per
					// unlock.
					StageDataManager.IsClearLockedStage = false;

					// When the next step is a monolith, the monolith popup replaces the indicator
					// unlock animation.
					if (PathDataHelper.IsNextMonolith)
					{
						ShowMonolithAndFillRespondPopup();
					}
					else
					{
						StageIndicator.DoUnLockAnimation(IndicatorAnimationComplete);
						stageSelectLevel.SetMonolithPosition();

						// When GetStageNumClearCell is 1 for stage 0 or 3, that stage gets its own
						// popup, and IndicatorAnimationComplete returns early so touch stays
						// blocked until the popup's callback. For example, stage 3 plays the
						// unlock animation, hides the indicator 1.5 s later, and starts the
						// seven-line popup after a further 0.8 s.
						if (selectedStageId == 0 && StageDataManager.GetStageNumClearCell(selectedStageId) == 1)
						{
							StartCoroutine("WaitForShowAfterStageId0ClearPopup");
						}
						else if (selectedStageId == 3 && StageDataManager.GetStageNumClearCell(selectedStageId) == 1)
						{
							StartCoroutine("WaitForShowAfterStageId3ClearPopup");
						}
						else
						{
							CheckSuggestPopup();
						}
					}
				}
				// 更新
				else
				{
					// Without an unlock, a renewed high score plays the star animation and may
					// queue the suggest popup; otherwise the indicator is just shown.
					if (StageDataManager.IsRenewHighScore)
					{
						StageIndicator.DoRenewStarAnimation(IndicatorAnimationComplete);
						StageDataManager.IsRenewHighScore = false;
						CheckSuggestPopup();
					}
					else
					{
						Debug.Log("2-1");
						StageIndicator.ShowIdicator();
					}
					stageSelectLevel.SetMonolithPosition();
				}
			}
			else
			{
				Debug.Log("3-1");
				StageIndicator.ShowIdicator();
				stageSelectLevel.SetMonolithPosition();
			}
		}
		else
		{
			InputManager.Instance.SetKillTouch(false, "1 GUIMamager.ShowStageSelectUI");
		}
	}

	//--------------------------------------------------------------------------
	void ShowMonolithAndFillRespondPopup()
	{
		// モノリスのBGMに変更
		AudioPlayer.PlayBgm(Const.BGM_MONOLITH_LOOP);

		// The localizer receives the helper's monolith index minus one.
		int index = PathDataHelper.GetMonolithIndex() - 1;

		stageSelectLevel.SetMonolithLaunchPosition();
		stageSelectLevel.OpenMonolithEye();

		// On the last tap, the music fades back to the main ambience, the eye closes, the monolith
		// launches, and the indicator reappears 0.5 s later.
		WordPopup.ShowSeqStringsTapHide(
			Localizer.GetMonolithAndFillRespondStrings(index),
			() =>
			{
				// 通常BGM に変更
				AudioPlayer.FadeOutBgmAndNextPlay(Const.BGM_MAIN_AMBIENCE);
				stageSelectLevel.CloseMonolithEye();
				stageSelectLevel.LaunchMonolith();
				StartCoroutine("WaitForShowIdicator");
			});
	}

	IEnumerator WaitForShowIdicator()
	{
		yield return new WaitForSeconds(0.5f);
		StageIndicator.ShowIdicator();
	}
	//--------------------------------------------------------------------------
	void CheckSuggestPopup()
	{
		// Runs only when DataManager asks for the suggest popup; IndicatorAnimationComplete then
		// keeps touch blocked for it.
		if (DataManager.Instance.IsShowSuggestPopup)
		{
			StartCoroutine("WaitForShowSuggestPopup");
		}
	}

	//--------------------------------------------------------------------------
	IEnumerator WaitForShowSuggestPopup()
	{
		// Touch stays blocked through 1.5 s, the indicator hide and another 0.5 s. The popup's
		// callback runs WaitForCamZoomOut, which releases it.
		InputManager.Instance.SetKillTouch(true, "GameMainScne.WaitForShowSuggestPopup");
		yield return new WaitForSeconds(1.5f);

		StageIndicator.HideIdicator();

		yield return new WaitForSeconds(0.5f);
		ShowSuggestBuyEnergyBarPopup();
	}

	//--------------------------------------------------------------------------
	IEnumerator WaitForShowAfterStageId0ClearPopup()
	{
		// Same shape as WaitForShowSuggestPopup, but with 0.8 s before the popup; the popup's own
		// callback releases touch.
		InputManager.Instance.SetKillTouch(true, "GameMainScne.WaitForShowAfterStageId0ClearPopup");
		yield return new WaitForSeconds(1.5f);

		StageIndicator.HideIdicator();

		yield return new WaitForSeconds(0.8f);
		ShowAfterStageId0ClearPopup();
	}

	//--------------------------------------------------------------------------
	IEnumerator WaitForShowAfterStageId3ClearPopup()
	{
		InputManager.Instance.SetKillTouch(true, "GameMainScne.WaitForShowAfterStageId3ClearPopup");
		yield return new WaitForSeconds(1.5f);

		StageIndicator.HideIdicator();

		yield return new WaitForSeconds(0.8f);
		ShowAfterStageId3ClearPopup();
	}

	//--------------------------------------------------------------------------
	void IndicatorAnimationComplete()
	{
		// Passed as the completion callback to the indicator unlock and star-renewal animations.
		int selectedStageId = DataManager.Instance.GetSelectedStageId();

		// Stage 0 and stage 3 on their first clear keep touch blocked. Their follow-up popups or
		// flows release it instead.
		if (selectedStageId == 0 && StageDataManager.GetStageNumClearCell(selectedStageId) == 1) { return; }

		// 0 と 3 の時はインディケータアニメーションが終わってもキルタッチ終わらない。
		if (selectedStageId == 3 && StageDataManager.GetStageNumClearCell(selectedStageId) == 1) { return; }

		// When a suggest popup is due, WaitForShowSuggestPopup and WaitForCamZoomOut handle the
		// release instead.
		if (!DataManager.Instance.IsShowSuggestPopup)
		{
			InputManager.Instance.SetKillTouch(false, "GUIManager.IndicatorAnimationComplete");
		}
	}

	//--------------------------------------------------------------------------
	public void ResetGameHeaderUIPosition()
	{
		// Sets both anchoredPosition and local y of the banner to 100, then moves the mission
		// holder to -60, replacing the in-game positions HideGameUI leaves with the stage-select
		// layout.
		StageBannerRt.anchoredPosition = new Vector3(0.0f, 100.0f);
		StageBannerRt.localPosition = 
            new Vector3(StageBannerRt.localPosition.x, 100.0f, StageBannerRt.localPosition.z);
		MissionHolderRt.localPosition =
			new Vector3(MissionHolderRt.localPosition.x, -60.0f, MissionHolderRt.localPosition.z);
	}

	//--------------------------------------------------------------------------
	public void HideStageSelectUI()
	{
		Debug.Log("HideStageSelectUI");
		// Hides and disables the menu and hint buttons, then calls JustLaunchMonolith on the
		// stage-select level.
		MenuButton.gameObject.SetActive(false);
		MenuButton.interactable = false;

		HowToButton.gameObject.SetActive(false);
		HowToButton.interactable = false;

		stageSelectLevel.JustLaunchMonolith();
	}
	//--------------------------------------------------------------------------
	public void ShowGoStageButton()
	{
		GoStageButton.SetActive(true);
	}

	//--------------------------------------------------------------------------
	public void OnClickGoStageButton()
	{
		// Taps are ignored while touch is blocked.
		if (InputManager.Instance.GetKillTouch()) { return; }
		AudioPlayer.PlaySe(Const.SE_TAP_FILL);

		if (DataManager.Instance.CurSceneName == SceneNames.StageSelectScene)
		{
			Debug.Log("StageDataManager.GetClearedStageId () = " + StageDataManager.GetClearedStageId());
			Debug.Log("DataManager.Instance.GetSelectedStageId () = " + DataManager.Instance.GetSelectedStageId());
			int selectedStageId = DataManager.Instance.GetSelectedStageId();
			// State is a bit field, and only the locked bit is tested.
			int state = StageDataManager.GetStageStateCell(selectedStageId);
			// A selected id above -1 means a stage cell; otherwise the else branch inspects the
			// current path cell.
			if (selectedStageId > -1)
			{
				// Blocks touch and hides the Go button, the stage-select UI and the indicator,
				// then turns the player to the front. An unlocked stage releases touch, zooms in
				// and opens the confirm window. A locked stage plays DoIyaIya and shows a 1.5 s
				// auto-hiding line, then returns through WaitForCamZoomOut.
				InputManager.Instance.SetKillTouch(true, "GUIManager.OnClickGoStageButton");
				GoStageButton.SetActive(false);
				InvisibleStageSelectUI();
				StageIndicator.HideIdicator();
				if ((state & BitFlags.BIT_STAGE_STATE_LOCKED)==0)
				{
					LevelManager.Instance.DoFaceFront(() => 
					{
						InputManager.Instance.SetKillTouch(false, "GUIManager.OnClickGoStageButton");
						CameraZoomIn();
						SceneManager.LoadScene(SceneNames.StageConfirmWindow, LoadSceneMode.Additive);
					});

				}
				else
				{
					Debug.Log("ロック中 ここはまだいけないみたい");
					LevelManager.Instance.DoFaceFront(()=>
					{

						WordPopup.ShowAutoHide(LocalizeKeys.WordFillCannotGoYet,
							() =>
							{
								StartCoroutine("WaitForCamZoomOut");
								LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
							},1.5f);
						CameraZoomIn();
						LevelManager.Instance.DoIyaIya();
					});

				}
			}
			else
			{
				// Converts the path index to field cell coordinates and reads that path cell's bit
				// flags. START and GOAL are tested separately, so a cell with neither bit does
				// nothing here and a cell with both runs both branches.
				int selectPathIndex = DataManager.Instance.GetCurrentStageSelectPathIndicesIndex();
				Vector2 fieldCellIndexXY = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex(selectPathIndex);

				int fieldBinary = PathDataHelper.GetPathCell(
					(int)fieldCellIndexXY.x, (int)fieldCellIndexXY.y);
				Debug.Log("ここを fieldBinary = " + fieldBinary);
				if ((fieldBinary & BitFlags.BIT_PATH_STATE_START) != 0)
				{
					LevelManager.Instance.DoFaceFront(() => 
					{
						WordPopup.ShowAutoHide(LocalizeKeys.WordFillAtStart,
						() => 
						{
							StartCoroutine("WaitForCamZoomOut");
							LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
						},1.5f);
						CameraZoomIn();
					});
				}

				if ((fieldBinary & BitFlags.BIT_PATH_STATE_GOAL) != 0)
				{
					LevelManager.Instance.DoFaceFront(() => 
					{
						// Once the ending has been seen, a short auto-hiding line appears. Before
						// that, the tap-through ending popup plays with the monolith music, and
						// closing it saves that the ending was seen.
						if (DataManager.Instance.IsSawEnding)
						{
							WordPopup.ShowAutoHide (LocalizeKeys.WordFillAtFirstGoal,
							() => 
							{
								StartCoroutine("WaitForCamZoomOut");
								LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
							},1.5f);
						}
						else
						{
							// モノリスのBGMに変更
							AudioPlayer.PlayBgm(Const.BGM_MONOLITH_LOOP);

							WordPopup.ShowSeqStringsTapHide(
								Localizer.GetFirstEndingRespondStrings(),
								() =>
								{
									StartCoroutine("WaitForCamZoomOut");
									// 通常BGM に変更
									AudioPlayer.FadeOutBgmAndNextPlay(Const.BGM_MAIN_AMBIENCE);
									LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
									PrefsDataManager.SaveSawEnding();
								});
						}
						CameraZoomIn();
					});
				}
			}
		}
	}

	//--------------------------------------------------------------------------
	public void ShowFillHitMonolithPopup( int monolithIndex)
	{
		// Hides the indicator, turns the player to the front, shows the monolith's lines for 1.5 s
		// and zooms in; closing returns through WaitForCamZoomOut.
		StageIndicator.HideIdicator();
		LevelManager.Instance.DoFaceFront(() => 
		{
			WordPopup.ShowAutoHide(
				Localizer.GetFillHitMonolithKeys(monolithIndex),
				() => 
				{
					StartCoroutine("WaitForCamZoomOut");
					LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
				},1.5f);
			CameraZoomIn();
		});
	}
	//--------------------------------------------------------------------------
	public void ShowInitialPlayPopup()
	{
		// タップ落下ロケ開始～
		WordPopup.ShowSeqKeysTapHide(
			new LocalizeKeys[]
		{
			LocalizeKeys.WordFillGreeting0,
			LocalizeKeys.WordFillGreeting1,
			LocalizeKeys.WordFillGreeting2,
			LocalizeKeys.WordFillGreeting3,
			LocalizeKeys.WordFillGreeting4,
			LocalizeKeys.WordFillGreeting5,
			LocalizeKeys.WordFillGreeting6,
			LocalizeKeys.WordFillGreeting7,
		},
		   ()=> 
		   {
				ShowStageSelectUI();
			});

		// These flags are cleared within this call, not in the popup's callback that later opens
		// stage select.
		DataManager.Instance.IsRestart = false;
		DataManager.Instance.IsFirstPlay = false;

	}

	//--------------------------------------------------------------------------
	void ShowSuggestBuyEnergyBarPopup()
	{
		// Touch was blocked by WaitForShowSuggestPopup, and WaitForCamZoomOut releases it after
		// the tap.
		LevelManager.Instance.DoFaceFront(() => 
		{
			WordPopup.ShowTapHide(LocalizeKeys.WordFillSuggestBuyEnergyBar1,
			() => 
			{
				StartCoroutine("WaitForCamZoomOut");
				LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
			});
			CameraZoomIn();
		});

	}
	//--------------------------------------------------------------------------
	void ShowAfterStageId0ClearPopup()
	{
		WordPopup.ShowSeqKeysTapHide(new LocalizeKeys[]
		{
			LocalizeKeys.WordAfterStageId0Clear0,
			LocalizeKeys.WordAfterStageId0Clear1
		},
		() => 
		{
			// Releases the touch block that IndicatorAnimationComplete kept for stage 0, and shows
			// the indicator that WaitForShowAfterStageId0ClearPopup hid.
			InputManager.Instance.SetKillTouch(false, "GUIManager.WaitForCamZoomOut");
			LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
			StageIndicator.ShowIdicator();
		});

	}
	//--------------------------------------------------------------------------
	void ShowAfterStageId3ClearPopup()
	{
		WordPopup.ShowSeqKeysTapHide(new LocalizeKeys[]
		{
			LocalizeKeys.WordAfterStageId3Clear0,
			LocalizeKeys.WordAfterStageId3Clear1,
			LocalizeKeys.WordAfterStageId3Clear2,
			LocalizeKeys.WordAfterStageId3Clear3,
			LocalizeKeys.WordAfterStageId3Clear4,
			LocalizeKeys.WordAfterStageId3Clear5,
			LocalizeKeys.WordAfterStageId3Clear6
		},
		() => 
		{
			// Same release and indicator show as the stage 0 popup, for stage 3.
			InputManager.Instance.SetKillTouch(false, "GUIManager.WaitForCamZoomOut");
			LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
			StageIndicator.ShowIdicator();
		});
	}

	//--------------------------------------------------------------------------
	public void ShowSameColorPopup()
	{
		// These popups pass empty callbacks, so closing them triggers nothing further.
		WordPopup.ShowTapHide(LocalizeKeys.WordFillHitSameColorFloor,
		() => 
		{
		});
	}

	//--------------------------------------------------------------------------
	public void ShowBeginStage0Popup()
	{
		WordPopup.ShowSeqKeysTapHide(new LocalizeKeys[]
		{
			LocalizeKeys.WordStageId0Begin0,
			LocalizeKeys.WordStageId0Begin1
		},
		() => 
		{
		});
	}

	//--------------------------------------------------------------------------
	public void ShowBeginStage9Popup()
	{
		WordPopup.ShowTapHide(LocalizeKeys.WordStageId9Begin0,
		() => 
		{
		});
	}

	//--------------------------------------------------------------------------
	IEnumerator WaitForCamZoomOut()
	{
		// Common exit for the zoomed-in popups: it restores the stage-select screen and shows the
		// indicator only when a stage is selected. Touch stays blocked for 0.5 s, longer than the
		// 0.4 s zoom-out.
		CameraZoomOut();
		ShowGoStageButton();
		ActivateStageSelectUI();

		int selectedStageId = DataManager.Instance.GetSelectedStageId();
		if (selectedStageId > -1)
		{
			StageIndicator.ShowIdicator();
		}

		yield return new WaitForSeconds(0.5f);
		InputManager.Instance.SetKillTouch(false,"GUIManager.WaitForCamZoomOut");
	}

	//--------------------------------------------------------------------------
	public void OnClickStageConfirmYesButtonCallBack()
	{
		// Yes zooms out, hides the popup and moves the player to FALL_INTRO; the stage-select UI
		// does not come back here.
		CameraZoomOut();

		WordPopup.Hide();
		LevelManager.Instance.SetPlayerState(PlayerStates.FALL_INTRO);
	}

	//--------------------------------------------------------------------------
	public void OnClickStageConfirmNoButtonCallBack()
	{
		// No restores the stage-select screen as WaitForCamZoomOut does, without the touch
		// release, and returns the player to IDLE.
		CameraZoomOut();
		WordPopup.Hide();

		ShowGoStageButton();
		ActivateStageSelectUI();
		StageIndicator.ShowIdicator();
		LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
	}

	//--------------------------------------------------------------------------
	public void BackToStageSelect()
	{
		// この時に StageIndicator 表示してはならない

		HideGameUI();
		// Order matters: the game UI is hidden and the counters reset before ShowStageSelectUI
		// resets the header layout and picks the indicator animation.
		ResetCount();
		ShowGoStageButton();
		ShowStageSelectUI();
	}

	//--------------------------------------------------------------------------
	void CameraZoomIn()
	{
		// Zooms in to orthographic size 4.6 over 0.7 s with an OutBack overshoot.
		MainCam.DOOrthoSize(4.6f, 0.7f).SetEase(Ease.OutBack);	}

	//--------------------------------------------------------------------------
	public void CameraZoomOut()
	{
		// Killing the tweens that target MainCam first stops a zoom-in that is still running from
		// competing with the zoom-out to 5.3.
		DOTween.Kill(MainCam);
		MainCam.DOOrthoSize(5.3f, 0.4f).SetEase(Ease.InOutSine);
	}

	//--------------------------------------------------------------------------
	public void CameraShake()
	{
		// Shakes for 0.5 s with strength 0.5, 10 vibrations and randomness 90, snapping to whole
		// values.
		MainCam
			.DOShakePosition(0.5f, 0.5f, 10, 90, true);
	}

	//--------------------------------------------------------------------------
	public void CameraCapture(Action captureCallBack)
	{
		// The callback must not be null, because it is invoked without a check once the file is
		// written.
		StartCoroutine(WaitForCaptureImageWrite (captureCallBack));
	}

	//--------------------------------------------------------------------------
	IEnumerator WaitForCaptureImageWrite (Action captureCallBack)
	{
		// Rendering is deferred to the end of the frame. The PNG goes to capture.png under
		// persistentDataPath, replacing any earlier file, and the callback runs after one more
		// frame end.
		yield return new WaitForEndOfFrame ();

		// A new 512 x 512 render texture with a 24-bit depth buffer is made for each capture and
		// destroyed with its texture once the file is written.
		RenderTexture renderTexture = new RenderTexture(512, 512, 24);
		Texture2D tex2d = ConvertRenderTexToTex2D(renderTexture);
		byte[] bytes = tex2d.EncodeToPNG();
		File.WriteAllBytes(Application.persistentDataPath + "/capture.png", bytes);
		Destroy(renderTexture);
		Destroy(tex2d);

		yield return new WaitForEndOfFrame ();

		captureCallBack.Invoke ();

	}

	//--------------------------------------------------------------------------
	public Texture2D ConvertRenderTexToTex2D(RenderTexture rt)
	{
		//RenderTexture→Texture2D

		Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);

		// For the shot, the camera moves to local y 12 with orthographic size 2 and renders into
		// the given texture. The pixels are then read back through RenderTexture.active into an
		// RGB24 texture without mipmaps.
		Vector3 originPosition = MainCam.transform.localPosition;
		Vector3 tmpCapturePosition = MainCam.transform.localPosition;
		tmpCapturePosition.y = 12.0f;
		MainCam.transform.localPosition = tmpCapturePosition;
		MainCam.orthographicSize = 2.0f;

		MainCam.targetTexture = rt;
		MainCam.Render();
		RenderTexture.active = rt;
		tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		tex.Apply();

		// The position is restored from the saved copy, and clearing targetTexture and
		// RenderTexture.active sends rendering and reads back to the screen.
		MainCam.transform.localPosition = originPosition;
		MainCam.orthographicSize = 5.6f;

		MainCam.targetTexture = null;
		RenderTexture.active = null; //recover active
		// The caller owns the returned texture; WaitForCaptureImageWrite destroys it after
		// encoding.
		return tex;
	}
	//--------------------------------------------------------------------------
	public void MoveUpLogo ()
	{
		LogoMain.HideLogo();
	}


	//--------------------------------------------------------------------------
	public void DeactiveLogo()
	{
		LogoMain.gameObject.SetActive (false);
	}

	//--------------------------------------------------------------------------
	public void HideMission()
	{
		// Hides and disables the in-game buttons, then moves the banner to anchored y 210 and the
		// mission row to local y 100, each over 0.24 s.
		PauseButton.interactable = false;
		PauseButton.gameObject.SetActive(false);

		EnegyBarButton.interactable = false;
		EnegyBarButton.gameObject.SetActive(false);

		WhistleButton.interactable = false;
		WhistleButton.gameObject.SetActive(false);

		StageBannerRt.DOAnchorPosY(210.0f, 0.24f)
			.SetEase(Ease.InExpo);

		MissionHolderRt.DOLocalMoveY(100.0f, 0.24f)
			.SetEase(Ease.InExpo);
	}

	//--------------------------------------------------------------------------
	public void HideMoveCounterAnimation()
	{
		// Slides the move counter up to anchored y 150 over 0.4 s; HideGameUI puts it back at -36.
		MoveCounterRt
			.DOAnchorPosY(150.0f, 0.4f)
			.SetEase(Ease.InBack)
			.OnComplete(() =>
			{
			});
	}

	//--------------------------------------------------------------------------
	public void DoCountDown()
	{
		MoveCounter.DoCountDownAnimation();
	}

	//--------------------------------------------------------------------------
	public void DoCoinCountUpAnimation(float duration = 0.5f)
	{
		CoinCounter.gameObject.SetActive(true);
		// Tweens a captured local int from the counter's displayed value to the stored total after
		// a 0.5 s delay, pushing each step into the counter. For example, with 120 shown, 150
		// stored and the default duration, counting starts at 0.5 s and reaches 150 at 1.0 s.
		int numCoin = DataManager.Instance.NumCoin;
		int iDisplayNum = CoinCounter.GetDisplayNumCoin();
		DOTween.To(
			() => { return iDisplayNum; },
			(x) => { iDisplayNum = x; },
			numCoin,
			duration)
			.SetDelay(0.5f)
			.SetEase(Ease.Linear)
			.OnUpdate(() =>
			{
				CoinCounter.SetNumCoin(iDisplayNum);
			});

		CoinCounter.DoGetCoinReaction();
	}

	//--------------------------------------------------------------------------
	public void DoBonusCoinAnimation(int numGetCoin)
	{
		BonusCoinHole.gameObject.SetActive(true);
		BonusCoinHole.StartBonusCoin(numGetCoin);
	}

	//--------------------------------------------------------------------------
	public void DoCoinCountDownAnimation()
	{
		CoinCounter.gameObject.SetActive(true);
		// Same as the count-up but with no delay and a fixed 0.5 s, paired with the coin-use
		// reaction.
		int numCoin = DataManager.Instance.NumCoin;
		int iDisplayNum = CoinCounter.GetDisplayNumCoin();
		DOTween.To(
			() => { return iDisplayNum; },
			(x) => { iDisplayNum = x; },
			numCoin,
			0.5f)
			.SetEase(Ease.Linear)
			.OnUpdate(() =>
			{
				CoinCounter.SetNumCoin(iDisplayNum);
			});

		CoinCounter.DoUseCoinReaction();
	}

	//--------------------------------------------------------------------------
	public void DoEnergyBarCountUpAnimation()
	{
		// Energy bar version of the count-up, with no delay and without activating the counter.
		int numBar = DataManager.Instance.NumEnergyBar;
		int iDisplayNum = EnergyBarCounter.GetDisplayNumBar();
		DOTween.To(() => { return iDisplayNum; },
			(x) => { iDisplayNum = x; },
			numBar,
			0.5f)
			.SetEase(Ease.Linear)
			.OnUpdate(() =>
			{
				EnergyBarCounter.SetNumBar(iDisplayNum);
			});

		EnergyBarCounter.DoGetEnergyBarReaction();
	}

	//--------------------------------------------------------------------------
	public void OnUseEnergyBar()
	{
		// An energy bar adds 30 moves, and hitting a mushroom adds 5.
		AddMoveCount(30);
	}

	//--------------------------------------------------------------------------
	public void OnHitMashroom()
	{
		AddMoveCount(5);
	}

	//--------------------------------------------------------------------------
	void AddMoveCount(int cnt)
	{
		// Animates the move counter, adds the same count to GameManager and plays the move-up
		// sound.
		MoveCounter.DoCountUpAnimationWithEnergyBar(cnt);
		GameManager.Instance.AddCountEnergy(cnt);
		AudioPlayer.PlaySe(Const.SE_MOVE_UP);
	}

	//--------------------------------------------------------------------------
	public void OnClickWhistleButton()
	{
		// Turns the player to the front, returns to IDLE when that finishes, and records a
		// whistle-use event with GAManager.
		LevelManager.Instance.DoFaceFront(() => 
		{
			LevelManager.Instance.SetPlayerState(PlayerStates.IDLE);
		});

		GAManager.Instance.TrackEvent( GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_USE_WHISTLE);
	}

	//--------------------------------------------------------------------------
	public void PlayConfettiParticle(bool isLoop)
	{
		// Looping runs use a 3 s duration, and single runs 2 s.
		var main= ConfettiParticle.main;

		main.loop = isLoop;
		if (isLoop == true)
		{
			main.duration = 3.0f;
		}
		else
		{
			main.duration = 2.0f;
		}
		ConfettiParticle.Play();
	}
	//--------------------------------------------------------------------------
	public void StopConfettiParticle()
	{
		ConfettiParticle.Stop();
	}

	//--------------------------------------------------------------------------
	public void ShowFooterBanner()
	{
		AdMobFooter.ShowFootBanner();
	}

	//--------------------------------------------------------------------------
	public void HideFootBanner()
	{
		AdMobFooter.HideFootBanner();
	}

	//--------------------------------------------------------------------------
	// ［DEBUG］
	//--------------------------------------------------------------------------
	public void OnClickFaceButton()
	{
		// Developer buttons, switched on in Awake only when Const.IsShowDevelopUI is set.
		LevelManager.Instance.DoFaceUpForGameOver();
	}

	//--------------------------------------------------------------------------
	public void OnClickPrefsButton()
	{
		SceneManager.LoadScene(SceneNames.PlayerPrefsWindow, LoadSceneMode.Additive);
	}

	//--------------------------------------------------------------------------
	public void OnClickGameClear1Button()
	{
		GameManager.Instance.OnGameClearTest(1);
	}

	//--------------------------------------------------------------------------
	public void OnClickGameClear2Button()
	{
		GameManager.Instance.OnGameClearTest(2);
	}

	//--------------------------------------------------------------------------
	public void OnClickGameClear3Button()
	{
		GameManager.Instance.OnGameClearTest(3);
	}

	//--------------------------------------------------------------------------
	public void OnClickGameOverButton()
	{
		GameManager.Instance.OnGameOver();
	}

	//--------------------------------------------------------------------------
	public void OnClickDumpCellButton()
	{
		StageCellManager.Dump();
	}

	//--------------------------------------------------------------------------
	public void OnDropDownBackFrontMoveSoundSelected(int dropboxIndex)
	{
		// Builds the sound name from FillSounds.BASE plus the chosen list entry; the dropdown
		// index must fall within ListAllSound.
		FillSounds.BackFrontMoveSound = FillSounds.BASE + FillSounds.ListAllSound[dropboxIndex];
	}

	//--------------------------------------------------------------------------
	public void OnDropDownLeftRightMoveSoundSelected(int dropboxIndex)
	{
	}

	//--------------------------------------------------------------------------
	public void OnDropDownStampSoundSelected(int dropboxIndex)
	{
	}

	//--------------------------------------------------------------------------
	public void OnDropDownButtonClipSoundSelected(int dropboxIndex)
	{
	}

}
