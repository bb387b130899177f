/*
 * Confirmation window shown before a stage starts, loaded as its own scene. Start hides the stage
 * select UI when the window opens over it and shows the localized title with the stage number. It
 * then slides the Yes and No buttons in, keeping both disabled until the slide ends. Yes starts
 * the game and No returns to stage select; both unload this scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
using DG.Tweening;

/// <summary>
/// StageConfirmWindow
///  ステージ開始前の確認ウインドウ（Addtive）
/// </summary>
public class StageConfirmWindow : MonoBehaviour
{ 
	public GameObject MainCameraGo;
	public GameObject EventSystemGo;
	public RectTransform YesButtonRectTransform;
	public RectTransform NoButtonRectTransform;
	public UIFlatButton YesButton;
	public UIFlatButton NoButton;

	private void Start()
	{
		// Additiveで読み込まれた場合の処理。
		if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.StageSelectScene) {
			Singleton<GUIManager>.Instance.InvisibleStageSelectUI();
		} else {
			MainCameraGo.SetActive (true);
			EventSystemGo.SetActive (true);
		}

		PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.StageConfirmWindow);
		UIWordPopup popup = Singleton<GUIManager>.Instance.WordPopup;
		string strBase = Localizer.GetLocalizedString(LocalizeKeys.TitleStageConfirm);
		// Stage ids are zero-based, so id 0 is displayed as stage 1.
		string str = string.Format (strBase, PersistentSingleton<DataManager>.Instance.GetSelectedStageId()+1);
		popup.ShowWithString(str);

		//ボタンが動き終わるまでは触れさせない
		YesButton.interactable = false;
		NoButton.interactable = false;
		//Yes
		YesButtonRectTransform.DOLocalMoveY(-240.0f, 0.45f).SetEase(Ease.OutQuart);
		//No
		NoButtonRectTransform.DOLocalMoveY(-240.0f, 0.45f).SetEase(Ease.OutQuart).OnComplete(() =>
      		{
				// Only the No tween turns the buttons back on; both tweens last 0.45 s, so they
				// finish together.
				YesButton.interactable = true;
				NoButton.interactable = true;
      		});
	}

	private void Update(){
	}

	//YES
	public void OnClickYesButton()
	{
		Singleton<GUIManager>.Instance.OnClickStageConfirmYesButtonCallBack();
		UITouchChecker.StartTouchWaiting();
		SceneManager.UnloadScene(SceneNames.StageConfirmWindow);
		Singleton<GameMainScene>.Instance.OnStartGame();
	}

	//NO
	public void OnClickNoButton()
	{
		Singleton<GUIManager>.Instance.OnClickStageConfirmNoButtonCallBack();
		// Unlike Yes, No restores the stage select scene name before unloading.
		PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.StageSelectScene);
		UITouchChecker.StartTouchWaiting();
		SceneManager.UnloadScene(SceneNames.StageConfirmWindow);
	}
}
