/*
 * Runs a menu scene with three pages, Setting, Language and Credit, each chosen by a tab toggle.
 * Start slides the tabs and page holder in, records the scene name and syncs the sound switches.
 * OnClickBackButton slides them out and, when done, unloads the scene and reopens stage select or
 * the initial play popup. Switching tabs slides the new page in and the old one out, then moves
 * the tabs to show the selection. mode and currentPageTransform carry the shown page between
 * calls, and TouchPreventor blocks input while the entry, exit and page slides run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

using Random = UnityEngine.Random;

public class MenuWindow : MonoBehaviour
{
	public GameObject MainCameraGo;
	public GameObject EventSystemGo;

	public UIToggleButton SettingToggle;
	public UIToggleButton LanguageToggle;
	public UIToggleButton CreditToggle;

	public RectTransform SettingTabTransform;
	public RectTransform LanguageTabTransform;
	public RectTransform CreditTabTransform;

	public RectTransform PageHolderTransform;

	public RectTransform SettingPageTransform;
	public RectTransform LanguagePageTransform;
	public RectTransform CreditPageTransform;

	public GameObject SettingPage;
	public GameObject LanguagePage;
	public GameObject CreditPage;

	public GameObject TouchPreventor;

	public GameObject DeleteConfirmWindow;
	public GameObject DeleteConfirmMatt;
	public UIBgmSwitchButton BgmSwitchButton;
	public UISeSwitchButton SeSwitchButton;

	/// <summary>
	/// Which page is shown; each toggle handler compares it with the clicked tab to choose the
	/// slide direction.
	/// </summary>
	private MenuMode mode;
	/// <summary>
	/// Page currently centred, which the next slide pushes off; it is updated only when a slide
	/// finishes.
	/// </summary>
	private RectTransform currentPageTransform;

	void Start() 
	{
		// MenuからのStage1来待ちの時だけはMainCameraを表示しない
		if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.StageSelectScene)
		{
			// Checked before SetSceneName overwrites the name below. When opened from stage
			// select, the game's main UI is hidden; otherwise this scene's own camera and event
			// system are switched on.
			Singleton<GUIManager>.Instance.DeactivateGameMainUI();
		}
		else
		{
			MainCameraGo.SetActive (true);
			EventSystemGo.SetActive (true);
		}
		PersistentSingleton<DataManager>.Instance.SetSceneName (SceneNames.MenuWindow);

		//GAトラック：メニュー設定
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_MENU_SETTING);

		//　BGMボタンのサウンド設定を適用する
		BgmSwitchButton.SetEnablePlayBgm(PersistentSingleton<DataManager>.Instance.EnablePlayBgm);
		//　SEボタンのサウンド設定を適用する
		SeSwitchButton.SetEnablePlaySe(PersistentSingleton<DataManager>.Instance.EnablePlaySe);

		//　入力を禁止
		TouchPreventor.SetActive(true);

		// Start always opens on the Setting page.
		mode = MenuMode.Setting;
		currentPageTransform = SettingPageTransform;

		// Tabs start at y 200 and drop in staggered: the selected Setting tab to 0 and the others
		// to 100, matching the layout RenewMenuToggles uses.
		SettingTabTransform.localPosition = new Vector3(SettingTabTransform.localPosition.x, 200f, SettingTabTransform.localPosition.z);
		LanguageTabTransform.localPosition = new Vector3(LanguageTabTransform.localPosition.x, 200f, LanguageTabTransform.localPosition.z);
		CreditTabTransform.localPosition = new Vector3(CreditTabTransform.localPosition.x, 200f, CreditTabTransform.localPosition.z);

		SettingTabTransform.DOLocalMoveY(0f, 0.3f).SetDelay(0.25f).SetEase(Ease.OutCubic);
		LanguageTabTransform.DOLocalMoveY(100f, 0.23f).SetDelay(0.35f).SetEase(Ease.OutCubic);
		CreditTabTransform.DOLocalMoveY(100f, 0.23f).SetDelay(0.45f).SetEase(Ease.OutCubic);

		// The page holder starts 1363 below and rises to 0 over 0.4 s, and input stays blocked
		// until it lands.
		PageHolderTransform.localPosition = new Vector3(PageHolderTransform.localPosition.x, -1363f, PageHolderTransform.localPosition.z);

		// The selected tab's toggle is made non-interactable so only the other tabs can be
		// clicked.
		SettingToggle.IsOn = true;
		SettingToggle.Interactable = false;
		LanguageToggle.IsOn = false;
		LanguageToggle.Interactable = true;
		CreditToggle.IsOn = false;
		CreditToggle.Interactable = true;

		Debug.Log("PageHolderTransform.localPosition = " + PageHolderTransform.localPosition);
		PageHolderTransform.DOLocalMoveY(0f, 0.4f).SetDelay(0f).SetEase(Ease.OutCubic).OnComplete(() => {
			TouchPreventor.SetActive(false);
		});

	}

	public void OnClickBackButton()
	{
		// Input is blocked for the whole exit so no tab or button fires while the menu is leaving.
		TouchPreventor.SetActive(true);

		DeleteConfirmWindow.SetActive(false);
		DeleteConfirmMatt.SetActive(false);

		//　下にさげる
		SettingTabTransform.DOLocalMoveY(200f, 0.2f).SetDelay(0f).SetEase(Ease.OutCubic);
		LanguageTabTransform.DOLocalMoveY(200f, 0.2f).SetDelay(0.15f).SetEase(Ease.OutCubic);
		CreditTabTransform.DOLocalMoveY(200f, 0.2f).SetDelay(0.25f).SetEase(Ease.OutCubic);

		// After the holder drops back to -1363, the scene name returns to StageSelectScene,
		// UITouchChecker.StartTouchWaiting is called and this scene unloads. IsRestart, set when
		// save data is deleted, sends the player to the initial play popup instead of stage
		// select.
		PageHolderTransform.DOLocalMoveY(-1363f, 0.4f).SetDelay(0.15f).SetEase(Ease.OutCubic)
		.OnComplete(() => {
			PersistentSingleton<DataManager>.Instance.SetSceneName (SceneNames.StageSelectScene);
			UITouchChecker.StartTouchWaiting();
			SceneManager.UnloadScene(SceneNames.MenuWindow);
			if (!PersistentSingleton<DataManager>.Instance.IsRestart)
			{
				Singleton<GUIManager>.Instance.ShowStageSelectUI ();
			}
			else
			{
				Singleton<GUIManager>.Instance.ShowInitialPlayPopup();
			}
		});

		//GAトラック：ステージセレクト
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);
	}
	
	public void OnClickSettingToggle()
	{
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_MENU_SETTING);

		DeleteConfirmWindow.SetActive(false);
		DeleteConfirmMatt.SetActive(false);

		//　Settingアクティブにする
		SettingToggle.IsOn = true;
		SettingToggle.Interactable = false;
		LanguageToggle.IsOn = false;
		LanguageToggle.Interactable = true;
		CreditToggle.IsOn = false;
		CreditToggle.Interactable = true;

		// Only this handler re-inits the setting page, so a half-open delete dialog is back in its
		// confirm state when the page returns.
		SettingPage.GetComponent<SettingPage>().Init();

		// modeが違う時だけアニメーションする
		if (mode != MenuMode.Setting)
		{
			// Tab order is Setting, Language, Credit: a page left of the current one slides in
			// from the left, and one to the right slides in from the right.
			switch(mode)
			{
			case MenuMode.Setting:
				break;
			case MenuMode.Language:
				Debug.Log("左から");
				MoveFromLeft(SettingPageTransform);
				break;
			case MenuMode.Credit:
				Debug.Log("左から");
				MoveFromLeft(SettingPageTransform);
				break;
			default:
				break;
			}
			// mode changes before the slide ends, while currentPageTransform waits for OnComplete.
			// The TouchPreventor keeps a second switch from starting in between.
			mode = MenuMode.Setting;
			RenewMenuToggles();
		}
	}
	
	public void OnClickLanguageToggle()
	{
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_MENU_LANGUAGE);

		DeleteConfirmWindow.SetActive(false);
		DeleteConfirmMatt.SetActive(false);

		//　Languageアクティブにする
		SettingToggle.IsOn = false;
		SettingToggle.Interactable = true;
		LanguageToggle.IsOn = true;
		LanguageToggle.Interactable = false;
		CreditToggle.IsOn = false;
		CreditToggle.Interactable = true;
		
		if (mode != MenuMode.Language)
		{
			switch(mode)
			{
			case MenuMode.Setting:
				Debug.Log("右から");
				MoveFromRight(LanguagePageTransform);
				break;
			case MenuMode.Language:
				break;
			case MenuMode.Credit:
				Debug.Log("左から");
				MoveFromLeft(LanguagePageTransform);
				break;
			default:
				break;
			}
			mode = MenuMode.Language;
			RenewMenuToggles();
		}
	}
	
	public void OnClickCreditToggle()
	{
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_MENU_CREDIT);

		DeleteConfirmWindow.SetActive(false);
		DeleteConfirmMatt.SetActive(false);

		//　Creditアクティブにする
		SettingToggle.IsOn = false;
		SettingToggle.Interactable = true;
		LanguageToggle.IsOn = false;
		LanguageToggle.Interactable = true;
		CreditToggle.IsOn = true;
		CreditToggle.Interactable = false;

		// modeが違う時だけアニメーションする
		if (mode != MenuMode.Credit)
		{
			switch(mode)
			{
			case MenuMode.Setting:
				Debug.Log("右から");
				MoveFromRight(CreditPageTransform);
				break;
			case MenuMode.Language:
				Debug.Log("右から");
				MoveFromRight(CreditPageTransform);
				break;
			case MenuMode.Credit:
				break;
			default:
				break;
			}
			mode = MenuMode.Credit;
			RenewMenuToggles();
		}
	}
	
	//　左からスライドイン
	private void MoveFromLeft(RectTransform targetRectTransform)
	{
		TouchPreventor.SetActive(true);

		// The target starts 750 to the left and slides to 0 while the old page slides 1100 to the
		// right, both over 0.3 s with the same easing.
		targetRectTransform.localPosition = new Vector3(-750f, targetRectTransform.localPosition.y, targetRectTransform.localPosition.z);
		targetRectTransform.DOLocalMoveX(0f, 0.3f)
			.SetEase(Ease.OutCubic)
			.OnComplete(() => {
				TouchPreventor.SetActive(false);
				currentPageTransform = targetRectTransform;
			});
		currentPageTransform.DOLocalMoveX(1100f, 0.3f)
			.SetEase(Ease.OutCubic);
	}
	
	//　右からスライドイン
	private void MoveFromRight(RectTransform targetRectTransform)
	{
		TouchPreventor.SetActive(true);

		// Mirror of MoveFromLeft: the target enters from +750 and the old page leaves to -1100.
		targetRectTransform.localPosition = new Vector3(750f, targetRectTransform.localPosition.y, targetRectTransform.localPosition.z);
		targetRectTransform.DOLocalMoveX(0f, 0.3f)
			.SetEase(Ease.OutCubic)
			.OnComplete(() => {
				TouchPreventor.SetActive(false);
				currentPageTransform = targetRectTransform;
			});
		currentPageTransform.DOLocalMoveX(-1100f, 0.3f)
			.SetEase(Ease.OutCubic);
	}

	//　メニュータブの高さ調整
	private void RenewMenuToggles()
	{
		// The selected tab moves to y 0 and the others to 100. The Setting tab moves over 0.3 s
		// and the others over 0.23 s.
		if (mode == MenuMode.Setting)
		{
			SettingTabTransform.DOLocalMoveY(0f, 0.3f).SetEase(Ease.OutCubic);
			LanguageTabTransform.DOLocalMoveY(100f, 0.23f).SetEase(Ease.OutCubic);
			CreditTabTransform.DOLocalMoveY(100f, 0.23f).SetEase(Ease.OutCubic);
		}
		else if (mode == MenuMode.Language)
		{
			SettingTabTransform.DOLocalMoveY(100f, 0.3f).SetEase(Ease.OutCubic);
			LanguageTabTransform.DOLocalMoveY(0f, 0.23f).SetEase(Ease.OutCubic);
			CreditTabTransform.DOLocalMoveY(100f, 0.23f).SetEase(Ease.OutCubic);
		}
		else if (mode == MenuMode.Credit)
		{
			SettingTabTransform.DOLocalMoveY(100f, 0.3f).SetEase(Ease.OutCubic);
			LanguageTabTransform.DOLocalMoveY(100f, 0.23f).SetEase(Ease.OutCubic);
			CreditTabTransform.DOLocalMoveY(0f, 0.23f).SetEase(Ease.OutCubic);
		}
	}

}
