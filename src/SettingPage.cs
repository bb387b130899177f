/*
 * Controls the settings page's delete-data dialog and a ranking-auth button. Init puts the dialog
 * in its confirm state, and the delete button shows it with a sound and icon wiggle. Yes swaps to
 * a completed state, wipes saved data, reloads the game and turns sound back on. No hides the
 * dialog, and Close hides it and restores the confirm state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using MoreMountains.Tools;


public class SettingPage : MonoBehaviour 
{
	public GameObject DeleteConfirmWindow;
	public GameObject DeleteConfirmMatt;
	public GameObject DeleteBack;
	public RectTransform DeleteBackRt;
	public RectTransform AttentionIconRt;
	public GameObject ConfirmLabel;
	public GameObject DeleteNoButton;
	public GameObject DeleteYesButton;
	public GameObject CompleteLabel;
	public GameObject CloseButton;

	public GameObject GameCenterButton;

	public UIBgmSwitchButton BgmSwitchButton;
	public UISeSwitchButton SeSwitchButton;

	// Use this for initialization
	void Start () 
	{
		Init();		
	}

	/// <summary>
	/// Restores the delete dialog to its confirm state: window and matt hidden, question and yes/no
	/// buttons shown, completion label and close button hidden.
	/// </summary>
	public void Init()
	{
		DeleteConfirmWindow.SetActive(false);
		DeleteConfirmMatt.SetActive(false);
		DeleteBack.SetActive(false);
		ConfirmLabel.SetActive(true);
		DeleteNoButton.SetActive(true);
		DeleteYesButton.SetActive(true);
		CompleteLabel.SetActive(false);
		CloseButton.SetActive(false);
		DeleteConfirmMatt.SetActive(false);
	}

	public void OnClickGameCenterButton()
	{
		Debug.Log("GameCenterButton");

		iOSRankingUtility.Auth(null);

		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_GAMECENTER);	// GAトラッキング：GameCenterボタン
		
	}
	
	public void OnClickRestorePurchaseButton()
	{
		Debug.Log("RestorePurchase");
	}
	
	public void OnClickDeleteDataButton()
	{
		Debug.Log("DeleteData");

		// Started by name, so the string must match WaitForPlaySe. The window is shown right
		// after, and the 0.1 s wait lets the sound and wiggle begin once it is active.
		StartCoroutine("WaitForPlaySe");

		DeleteConfirmMatt.SetActive(true);
		DeleteConfirmWindow.SetActive(true);
		 
	}
	#region wait til se start after Activate
	IEnumerator WaitForPlaySe()
	{
		yield return new WaitForSeconds(0.1f);
		AudioPlayer.PlaySe(Const.SE_DELETEDATA);

		// The icon tilts to -15°, swings to 20°, then settles at 0 with an overshoot, about 0.48 s
		// in all.
		Quaternion qut1 = Quaternion.Euler(0f, 0f, -15f);
		Quaternion qut2 = Quaternion.Euler(0f, 0f, 20f);				
		Quaternion qut3 = Quaternion.Euler(0f, 0f, 0f);				
		Sequence myseq = DOTween.Sequence();
		myseq.Append(AttentionIconRt.DOLocalRotateQuaternion(qut1,0.1f).SetEase(Ease.InQuad));
		myseq.Append(AttentionIconRt.DOLocalRotateQuaternion(qut2,0.13f).SetEase(Ease.OutQuad));
		myseq.Append(AttentionIconRt.DOLocalRotateQuaternion(qut3,0.25f).SetEase(Ease.OutBack));
	}
	#endregion
	
	public void OnClickDeleteDataYesButton()
	{
		// アプリ再起動時には初期プレイポップアップを出すため、opening演出には飛ばない
		PersistentSingleton<DataManager>.Instance.IsRestart = true;

		// start to invoving delete process here
		ConfirmLabel.SetActive(false);
		// Swaps the dialog to its completed state; OnClickCloseButton and Init swap it back.
		DeleteNoButton.SetActive(false);
		DeleteYesButton.SetActive(false);
		CompleteLabel.SetActive(true);
		CloseButton.SetActive(true);
		
		DeleteBack.SetActive(true);
		DeleteBackRt.anchoredPosition = new Vector3(0f,1400f); // marge actual position
		// The backing panel slides down from y 1400 to 0 over 1 s; OnClickCloseButton puts it back
		// at 1400 for the next run.
		DeleteBackRt.DOAnchorPosY( 0f, 1f , false).SetEase(Ease.OutSine); 						
		
		// delete all the save data and relaod
		PrefsDataManager.DeleteAllData();
		// Saved data is cleared in three stores before the game reloads. IsRestart, set above,
		// then makes MenuWindow's back button open the initial play popup.
		PersistentSingleton<DataManager>.Instance.DeleteAllData();
		StageDataManager.DeleteAllData();
		Singleton<GameMainScene>.Instance.OnDeleteProgressDataAndReloadGame();

		// 設定にあわせたサウンド状態にする
		AudioPlayer.SetSeEnable(true);
		// Sound is switched on in both AudioPlayer and the two switch buttons so the switches show
		// the audio state after the reset.
		AudioPlayer.SetBgmEnable(true);
		BgmSwitchButton.SetEnablePlayBgm(true);
		SeSwitchButton.SetEnablePlaySe(true);

		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_DELETE_DATA);	// GAトラッキング：data削除ボタン
	}
	
	public void OnClickDeleteDataNoButton()
	{
		DeleteConfirmMatt.SetActive(false);
		DeleteConfirmWindow.SetActive(false);
	}
	
	public void OnClickCloseButton()
	{
		DeleteConfirmMatt.SetActive(false);
		DeleteConfirmWindow.SetActive(false);
		
		DeleteBack.SetActive(false);
		DeleteBackRt.anchoredPosition = new Vector3(0f,1400f); // marge actual position
		ConfirmLabel.SetActive(true);
		DeleteNoButton.SetActive(true);
		DeleteYesButton.SetActive(true);
		CompleteLabel.SetActive(false);
		CloseButton.SetActive(false);
	}
	
}
