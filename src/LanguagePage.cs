/*
 * Language picker that keeps a row of toggles in step with the language stored in DataManager.
 * Start checks the toggle that matches the stored language. A click stores the new language, saves
 * it and asks JsonFileLoader to reload the language file. The toggles stay locked from that click
 * until the loader's completion action fires; then they are unlocked and every localized string is
 * refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.Tools;
using System.Collections.Generic;

/// <summary>
/// LanguagePage
/// </summary>
public class LanguagePage : MonoBehaviour{
	private JsonFileLoader jsonFileLoader;
	public List<UILangToggleButton> ListLangToggles;

	private void Start(){
        jsonFileLoader = PersistentSingleton<JsonFileLoader>.Instance;
        // Index 0 is English and index 1 is Japanese; any other stored language falls back to
        // checking index 0.
        int defaultToggle = 0;

		//選択中の言語に応じて、トグルの状態を変える
		if (PersistentSingleton<DataManager>.Instance.SelectedLanguage == Const.LANG_ENGLISH) {
			defaultToggle = 0;
		} else if(PersistentSingleton<DataManager>.Instance.SelectedLanguage == Const.LANG_JAPANESE) {
			defaultToggle = 1;
		}

		for(int i=0; i<ListLangToggles.Count; i++) {
			if(i==defaultToggle){
				ListLangToggles[i].IsOn = true;
			}else{
				ListLangToggles[i].IsOn = false;
			}
		}
	}

	private void Update (){
		
	}

	public void OnClickLangToggle(int targetLangId){
		Debug.Log ("OnClickLangToggle = " + targetLangId);

		//ファイル読み込んで、ローカライズされた文字列に置き換える
		if (targetLangId == 0) {
			PersistentSingleton<DataManager>.Instance.SelectedLanguage = Const.LANG_ENGLISH;
			PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_SET_LANGUAGE, Const.LANG_ENGLISH);
		} else if (targetLangId == 1) {
			PersistentSingleton<DataManager>.Instance.SelectedLanguage = Const.LANG_JAPANESE;
			PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_SET_LANGUAGE, Const.LANG_JAPANESE);
		}

		PrefsDataManager.SaveLanguage ();
		// The handler is subscribed before LoadLangFile runs, so a completion raised during that
		// call is still received. The handler removes itself, so each click leaves no extra
		// subscription behind.
		jsonFileLoader.LoadLangFileCompleteAction += LoadLangFileComplete;
		jsonFileLoader.LoadLangFile();


		for(int i=0; i<ListLangToggles.Count; i++) {
			if(i == targetLangId){
				ListLangToggles[i].IsOn = true;
			}else{
				ListLangToggles[i].IsOn = false;
			}
			// The toggles stay non-interactable until LoadLangFileComplete turns them back on.
			ListLangToggles[i].Interactable = false;
		}
	}

	void LoadLangFileComplete(){
		Debug.Log ("LoadLangFileComp Lang ファイル読み込みました。");
        jsonFileLoader.LoadLangFileCompleteAction -= LoadLangFileComplete;

		for(int i=0; i<ListLangToggles.Count; i++) {
			ListLangToggles[i].Interactable = true;
		}

		Localizer.SetLocalizedStrings();
	}
}
