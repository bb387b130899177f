/*
 * Runs the pause menu as its own scene. Picking Retry or back-to-stage-select grows a colored mat
 * over that button and, through a timed coroutine, brings in shared Yes and No buttons with a
 * confirm label. pageType remembers which confirm page is open for OnClickYesButton, and No plays
 * the change backwards. Every exit sets DataManager's scene name, tracks the screen and unloads
 * this scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// ポーズ画面
/// </summary>
public class PauseWindow : MonoBehaviour {
	private enum PageType{
		Select = 0,
		Retry,					// ステージリトライ
		BackToStageSelect,		// ステージ選択に戻る
	}
	private PageType pageType;		// どっちのコンテンツを表しているか
	public Image PauseWindowImage;	// ポーズウィンドウのフレーム
	public GameObject CloseButton;	// 閉じるボタン

	// Retry
	public Text RetryLabel;
	public GameObject YesButton;
	public GameObject NoButton;
	public RectTransform YesButtonRT;
	public RectTransform NoButtonRT;

	// ボタンを選択した時のボタン演出
	public GameObject RetryButton;
	public RectTransform RetryButtonRT;
	public GameObject BackToStageSelectButton;
	public RectTransform BackToStageSelectButtonRT;
	public GameObject ButtonMatt;
	public Image ButtonMattImage;
	public RectTransform ButtonMattRT;

	// BackToStageSelect
	public Text BackToStageSelectLabel;

	private Color32 BaseDefaultColor = new Color32 (245, 248, 250, 255);
	private Color32 RetryColor = new Color32 (255, 126, 107, 255);
	private Color32 BackToStageSelectColor = new Color32 (99, 179, 255, 255);

	public GameObject MainCameraGo;
	public GameObject EventSystemGo;

	private void Start ()
	{
		Debug.Log ("PauseWindow Start DataManager.Instance.curSceneName = " + DataManager.Instance.CurSceneName);
		// The scene name is read before SetSceneName replaces it. When the window opens over the
		// game main scene, that scene's UI is hidden; otherwise this scene switches on its own
		// camera and event system.
		if ( DataManager.Instance.CurSceneName == SceneNames.GameMainScene ) {
			GUIManager.Instance.DeactivateGameMainUI ();
		} else {
			MainCameraGo.SetActive(true);
			EventSystemGo.SetActive(true);
		}
		DataManager.Instance.SetSceneName (SceneNames.PauseWindow);
		GAManager.Instance.TrackScreen(GAManager.GA_SCREEN_PAUSE_WINDOW);

		pageType = PageType.Select;
		RetryLabel.gameObject.SetActive (false);
		BackToStageSelectLabel.gameObject.SetActive (false);

		YesButton.SetActive (false);
		NoButton.SetActive (false);

	}

	// ゲームメインシーンへ戻る
	private void BackToGameMainScene ()
	{
		// Unloading comes after the scene name and tracked screen are set; BackToStageSelectScene
		// follows the same steps.
		DataManager.Instance.SetSceneName (SceneNames.GameMainScene);
		GAManager.Instance.TrackScreen(GAManager.GA_SCREEN_PLAY_STAGE);
		UITouchChecker.StartTouchWaiting ();
		SceneManager.UnloadScene (SceneNames.PauseWindow);
	}

	// ステージセレクトシーンへ戻る
	private void BackToStageSelectScene(){

		DataManager.Instance.SetSceneName (SceneNames.StageSelectScene);
		GAManager.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);
		UITouchChecker.StartTouchWaiting ();
		SceneManager.UnloadScene (SceneNames.PauseWindow);
	}

	/// <summary>
	/// リトライボタン
	/// </summary>
	public void OnClickRetryButton(){

		pageType = PageType.Retry;
		RetryButton.SetActive (false);
		// The mat takes the hidden button's place and then grows to 3 by 10 over 0.34 s, filling
		// the window while the stage-select button slides up to y 290.
		Vector3 pos = RetryButton.transform.localPosition;
		ButtonMatt.transform.localPosition = pos;
		BackToStageSelectButtonRT.DOLocalMoveY (290, 0.2f).SetEase (Ease.InSine);
		ButtonMattImage.color = RetryColor;

		ButtonMattRT.DOScaleX (3f, 0.34f).SetEase (Ease.InSine);
		ButtonMattRT.DOScaleY (10f, 0.34f).SetEase (Ease.InSine);

		CloseButton.SetActive (false);
		// The coroutine is started by name, so its method name must stay as written here.
		StartCoroutine ("RetryCroutine");
	}

	/// <summary>
	/// リトライ画面表示
	/// </summary>
	/// <returns>The croutine.</returns>
	private IEnumerator RetryCroutine(){

		// Timed from the click, Yes and No slide in at 0.15 s, with No 0.1 s behind. At 0.28 s the
		// mat hides and the frame takes the retry color, just before the mat's 0.34 s scale-up
		// ends.
		yield return new WaitForSeconds (0.15f);

		YesButton.SetActive (true);
		NoButton.SetActive (true);
		YesButtonRT.DOLocalMoveY (-60, 0.45f).SetEase (Ease.OutBack);
		NoButtonRT.DOLocalMoveY (-60, 0.45f).SetEase (Ease.OutBack).SetDelay(0.1f);

		yield return new WaitForSeconds (0.13f);

		ButtonMatt.SetActive (false);
		PauseWindowImage.color = RetryColor;

		// リトライの文言
		string str = RetryLabel.text;
		// The label's current text is the format string, and its {0} gets the selected stage id
		// plus one, so id 0 shows 1.
		RetryLabel.text = string.Format (str, DataManager.Instance.GetSelectedStageId() + 1);
		RetryLabel.gameObject.SetActive (true);

	}

	/// <summary>
	/// バックトゥステージセレクト
	/// </summary>
	public void OnClickBackToStageSelectButton(){

		pageType = PageType.BackToStageSelect;
		BackToStageSelectButton.SetActive (false);
		Vector3 pos = BackToStageSelectButton.transform.localPosition;
		ButtonMatt.transform.localPosition = pos;
		// Mirrors the retry path, except that here the retry button slides down to y -300 and the
		// mat takes the stage-select color.
		RetryButtonRT.DOLocalMoveY (-300, 0.2f).SetEase (Ease.InSine);
		ButtonMattImage.color = BackToStageSelectColor;

		ButtonMattRT.DOScaleX (3f, 0.34f).SetEase (Ease.InSine);
		ButtonMattRT.DOScaleY (10f, 0.34f).SetEase (Ease.InSine);

		CloseButton.SetActive (false);
		StartCoroutine ("BackToStageSelectCroutine");
	}
	private IEnumerator BackToStageSelectCroutine(){
		yield return new WaitForSeconds (0.15f);

		YesButton.SetActive (true);
		NoButton.SetActive (true);
		YesButtonRT.DOLocalMoveY (-60, 0.45f).SetEase (Ease.OutBack);
		NoButtonRT.DOLocalMoveY (-60, 0.45f).SetEase (Ease.OutBack).SetDelay(0.1f);

		yield return new WaitForSeconds (0.13f);

		ButtonMatt.SetActive (false);
		PauseWindowImage.color = BackToStageSelectColor;

		BackToStageSelectLabel.gameObject.SetActive (true);
	}
	/// <summary>
	/// Yesボタン
	/// </summary>
	public void OnClickYesButton(){

		if (pageType == PageType.Retry) {
			GAManager.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_RETRY);
			GameMainScene.Instance.OnRetryLevel ();
			BackToGameMainScene ();
		} else if (pageType == PageType.BackToStageSelect) {
			StageDataManager.IsNeedIndicatorAnimation = false;
			GAManager.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_BACK_TO);
			GameMainScene.Instance.OnBackToStageSelect ();
			BackToStageSelectScene ();
		}
	}
	/// <summary>
	/// Noボタン
	/// </summary>
	public void OnClickNoButton(){

		// Undoes either confirm page: Yes and No slide down to y -290 and both labels hide,
		// whichever one was shown.
		YesButtonRT.DOLocalMoveY (-290, 0.35f).SetEase (Ease.InBack);
		NoButtonRT.DOLocalMoveY (-290, 0.35f).SetEase (Ease.InBack).SetDelay(0.1f);
		RetryLabel.gameObject.SetActive (false);
		BackToStageSelectLabel.gameObject.SetActive (false);
		StartCoroutine ("ClickNoButtonCroutine");
	}
	private IEnumerator ClickNoButtonCroutine(){

		// At 0.1 s the mat reappears, shrinks back to scale 1, and the frame returns to the
		// default color. At 0.35 s both menu buttons return to y -83 and 60, the spots the confirm
		// paths moved them from, and Close comes back.
		yield return new WaitForSeconds (0.1f);

		// 前の画面へ
		ButtonMatt.SetActive (true);
		ButtonMattRT.DOScaleX (1f, 0.4f).SetEase (Ease.OutSine);
		ButtonMattRT.DOScaleY (1f, 0.4f).SetEase (Ease.OutSine);
		PauseWindowImage.color = BaseDefaultColor;

		yield return new WaitForSeconds (0.25f);

		RetryButton.SetActive (true);
		BackToStageSelectButton.SetActive (true);
		RetryButtonRT.DOLocalMoveY (-83, 0.2f).SetEase (Ease.OutSine);
		BackToStageSelectButtonRT.DOLocalMoveY (60, 0.2f).SetEase (Ease.OutSine);
		CloseButton.SetActive (true);

	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void OnClickCloseButton(){
		// Shows the game main UI again, which Start hides when the window opens from the game main
		// scene, and then leaves.
		GUIManager.Instance.ActivateGameMainUI ();
		BackToGameMainScene ();
	}
}
