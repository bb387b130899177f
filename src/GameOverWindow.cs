using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine.Advertisements;

/// <summary>
/// End-of-level screen loaded as its own scene, where the player picks retry or stage select. Every
/// control starts hidden and is revealed in sequence by WaitForShow.
/// </summary>
public class GameOverWindow : MonoBehaviour {

	public GameObject MainCameraGo;
	public GameObject EventSystemGo;
	public RectTransform GameOverLabelRt;
	public Text GameOverLabel;
	public Text ReasonLabel;
	public GameObject RetryButton;
	public GameObject StageSelectButton;
	public GameObject ShareButton;
	public GameObject VideoToCoinButton;
	public RectTransform RetryButtonRt;
	public RectTransform StageSelectButtonRt;
	public UIFlatButton UIShareButton;
	public AdmobRectangleBanner RectangleBanner;
	/// <summary>
	/// Chosen once in Start and reused by both the exit popup and the share message, so the text
	/// the player saw is the text that gets shared.
	/// </summary>
	LocalizeKeys currentKey;


	/// <summary>
	/// Hidden in Awake so nothing flashes on screen before the reveal sequence in Start runs.
	/// </summary>
	void Awake()
	{
		AllDeactive ();
	}

	/// <summary>
	/// Also called before each exit popup so that no button can be tapped twice while the popup is
	/// up.
	/// </summary>
	void AllDeactive()
	{
		GameOverLabel.gameObject.SetActive (false);
		ReasonLabel.gameObject.SetActive(false);
		RetryButton.SetActive(false);
		StageSelectButton.SetActive(false);
		ShareButton.SetActive(false);
		VideoToCoinButton.SetActive(false);
	}

	void Start()
	{
		// When the main game scene is current, its camera and event system are already running.
		// Only when this scene is opened on its own does it need to turn on its own.
		if (DataManager.Instance.CurSceneName == SceneNames.GameMainScene) {
		} else {
			MainCameraGo.SetActive (true);
			EventSystemGo.SetActive (true);
		}
		// Must come after the check above, because it overwrites the scene name that the check
		// reads.
		DataManager.Instance.SetSceneName (SceneNames.GameOverWindow);
		GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_RESULT, GAManager.GA_ACTION_GAMEOVER);

		StageDataManager.IsNeedIndicatorAnimation = false;

		GameOverLabel.gameObject.SetActive (true);
		// Stage ids are zero-based, so id 0 is shown as "Stage1".
		GameOverLabel.text = "Game Over...\r\nStage" + (DataManager.Instance.GetSelectedStageId () + 1).ToString ();
		if (Advertisement.isSupported && !Advertisement.isInitialized) {
#if UNITY_IOS
			Advertisement.Initialize(Const.UNITY_GAMEID_IOS, Const.IsUnityAdsTestMode);
#else
			Advertisement.Initialize(Const.UNITY_GAMEID_ANDROID, Const.IsUnityAdsTestMode);
#endif
		}
		// The first game over overall always gets the same message. After that, poison and needle
		// get their own messages, and every other reason gets a random one.
		if (StageDataManager.GetTotalNumGameOver () == 1) {
			currentKey = LocalizeKeys.WordFillGameOver0;
		} else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_POISON) {
			currentKey = LocalizeKeys.WordFillGameOver5;
		} else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_NEEDLE) {
			currentKey = LocalizeKeys.WordFillGameOver6;
		} else {
			currentKey = Localizer.GetRandomGameOverWordKey ();
		}

		// Started by name, so it can also be stopped by name.
		StartCoroutine ("WaitForShow");
	}

	/// <summary>
	/// Reveal sequence of about 0.8 seconds, plus 2 more seconds when the face-up animation plays.
	/// Each wait lets the previous animation finish before the next element appears.
	/// </summary>
	IEnumerator WaitForShow()
	{
		yield return new WaitForSeconds (0.3f);
		Singleton<GUIManager>.Instance.HideMission ();

		yield return new WaitForSeconds (0.3f);
		GameOverLabelRt.DOAnchorPosY (-66f, 1f).SetEase(DG.Tweening.Ease.OutBounce);
		AudioPlayer.PlaySe (Const.SE_GAMEOVER);
	

		yield return new WaitForSeconds (0.3f);
		// Hole, puddle hole and needle skip the face-up animation and its 2-second wait.
		if (DataManager.Instance.GameOverReason != MissionStates.GAMEOVER_HOLE
			&& DataManager.Instance.GameOverReason != MissionStates.GAMEOVER_PUDDLEHOLE
			&& DataManager.Instance.GameOverReason != MissionStates.GAMEOVER_NEEDLE) {
			Singleton<LevelManager>.Instance.DoFaceUpForGameOver ();
			yield return new WaitForSeconds (2f);
		}

		Singleton<GUIManager>.Instance.HideMoveCounterAnimation ();
		ShowRectangleBanner ();

		yield return new WaitForSeconds (0.1f);
		ReasonLabel.gameObject.SetActive (true);
		// The Localizer key is set together with the text, presumably so the label keeps the right
		// key if it is re-localized later. A reason not listed here leaves the label's existing
		// text.
		if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_NOMOVE) {
			ReasonLabel.GetComponent<Localizer>().LabelKey = LocalizeKeys.GameOverReasonNoMove;
			ReasonLabel.text = Localizer.GetLocalizedString (LocalizeKeys.GameOverReasonNoMove);
		}
		else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_STACK) {
			ReasonLabel.GetComponent<Localizer>().LabelKey = LocalizeKeys.GameOverReasonStack;
			ReasonLabel.text = Localizer.GetLocalizedString (LocalizeKeys.GameOverReasonStack);
		}
		else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_POISON) {
			ReasonLabel.GetComponent<Localizer>().LabelKey = LocalizeKeys.GameOverReasonPoison;
			ReasonLabel.text = Localizer.GetLocalizedString (LocalizeKeys.GameOverReasonPoison);
		} else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_HOLE) {
			ReasonLabel.GetComponent<Localizer>().LabelKey = LocalizeKeys.GameOverReasonHole;
			ReasonLabel.text = Localizer.GetLocalizedString (LocalizeKeys.GameOverReasonHole);
		} else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_PUDDLEHOLE) {
			ReasonLabel.GetComponent<Localizer>().LabelKey = LocalizeKeys.GameOverReasonPuddleHole;
			ReasonLabel.text = Localizer.GetLocalizedString (LocalizeKeys.GameOverReasonPuddleHole);
		} else if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_NEEDLE) {
			ReasonLabel.GetComponent<Localizer>().LabelKey = LocalizeKeys.GameOverReasonNeedle;
			ReasonLabel.text = Localizer.GetLocalizedString (LocalizeKeys.GameOverReasonNeedle);
		}
		Debug.Log ("ReasonLabel.text  = " + ReasonLabel.text);

		RetryButton.SetActive (true);
		RetryButtonRt.DOAnchorPosY (-320f, 0.3f).SetEase(DG.Tweening.Ease.OutBack);

		yield return new WaitForSeconds (0.1f);
		StageSelectButton.SetActive (true);
		StageSelectButtonRt.DOAnchorPosY (-320f, 0.3f).SetEase(DG.Tweening.Ease.OutBack);
		ShareButton.SetActive (true);

		// The coin reward is offered only if this stage has not already paid out for a video.
		int stageId = DataManager.Instance.GetSelectedStageId ();
		if (!StageDataManager.CheckAlreadyGotVideoAds (stageId)) {
			VideoToCoinButton.SetActive (true);
		}
	}

	void ShowRectangleBanner()
	{
		// The banner is not shown at 320x480 or 640x960, only at other screen sizes.
		if ((Screen.width         == 320 && Screen.height         == 480)
			|| (Screen.width          == 640 && Screen.height          == 960)) {
		} else {
			RectangleBanner.ShowRectangleBanner ();
		}
	}

	/// <summary>
	/// Both exit buttons show the message popup first and leave only after it is tapped away.
	/// </summary>
	public void OnClickStageSelectButton()
	{
		GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_BACK_TO);
		AllDeactive ();
		Singleton<GUIManager>.Instance.WordPopup.ShowTapHide (currentKey, DoBackToStageSelect);
	}

	/// <summary>
	/// The banner is hidden before this scene unloads, and the scene name is updated before touch
	/// input starts again.
	/// </summary>
	void DoBackToStageSelect()
	{
		RectangleBanner.HideRectangleBanner ();
		Singleton<GameMainScene>.Instance.OnBackToStageSelect ();
		DataManager.Instance.SetSceneName (SceneNames.StageSelectScene);
		GAManager.Instance.TrackScreen (GAManager.GA_SCREEN_STAGESELECT);
		UITouchChecker.StartTouchWaiting ();
		UnityEngine.SceneManagement.SceneManager.UnloadScene (SceneNames.GameOverWindow);
	}

	public void OnClickRetryButton()
	{
		GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_RETRY);
		AllDeactive ();
		Singleton<GUIManager>.Instance.WordPopup.ShowTapHide (currentKey, DoPlayAgain);
	}

	void DoPlayAgain()
	{
		RectangleBanner.HideRectangleBanner ();
		Singleton<GameMainScene>.Instance.OnRetryLevel ();
		DataManager.Instance.SetSceneName (SceneNames.GameMainScene);
		GAManager.Instance.TrackScreen (GAManager.GA_SCREEN_PLAY_STAGE);
		UITouchChecker.StartTouchWaiting ();
		UnityEngine.SceneManagement.SceneManager.UnloadScene (SceneNames.GameOverWindow);
	}

	/// <summary>
	/// The button stays disabled until the capture callback, so only one capture can run at a time.
	/// </summary>
	public void OnClickShareButton()
	{
		GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_SHARE);
		UIShareButton.interactable = false;
		Singleton<GUIManager>.Instance.CameraCapture (CameraCaptureComplete);
	}

	void CameraCaptureComplete()
	{
		Debug.Log ("CameraCaptureComplete");
		UIShareButton.interactable = true;
		// The share call reads this file, so it must match where CameraCapture writes the image.
		var screenFullPath = Application.persistentDataPath + "/capture.png";
		var url = Const.APP_URL_IOS;
		// Elsewhere than on iOS the Android link replaces the iOS one.
#if !UNITY_IOS
		url = Const.APP_URL_ANDROID;
#endif
		string stageTitle = "Stage" + (DataManager.Instance.GetSelectedStageId () + 1).ToString();
		string base_str = Localizer.GetLocalizedString (currentKey);
		// The localized text is a format string; {0} becomes the stage title, e.g. "Stage3".
		string shareMessage = string.Format(base_str, stageTitle) + Const.TWEET_HASHTAG;
		Debug.Log ("shareMessage = " + shareMessage);
		SocialConnector.SocialConnector.Share (shareMessage, url, screenFullPath);
	}

	public void OnClickVideoToCoinButton()
	{
		Debug.Log ("VideoAds");
		if (Advertisement.IsReady("rewardedVideo"))
		{
			GAManager.Instance.TrackEvent (GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_WATCH_VIDEOAD);
			AudioPlayer.StopBgm ();
			var options = new ShowOptions { resultCallback = VideoAdsCallBack };
			Advertisement.Show("rewardedVideo",options);
		}
		else
		{
			Debug.Log ("Advertisement is not ready");
		}
	}

	/// <summary>
	/// Music is resumed on every result, because it was stopped before the ad played.
	/// </summary>
	void VideoAdsCallBack(ShowResult result)
	{
		AudioPlayer.PlayBgm (Const.BGM_MAIN_AMBIENCE);
		switch(result)
		{
		// Only a finished ad pays out: 10 coins, and the per-stage flag is saved so the button
		// stays hidden later. Skipped or failed ads give nothing and leave the button available.
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			VideoToCoinButton.SetActive (false);
			StageDataManager.SaveVideoAdsFlag ();
			DataManager.Instance.NumCoin += 10;
			Singleton<GUIManager>.Instance.DoBonusCoinAnimation (10);
			Singleton<GUIManager>.Instance.DoCoinCountUpAnimation (0.6f);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
}
