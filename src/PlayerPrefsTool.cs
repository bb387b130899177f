/*
 * Debug tool that writes a made-up save state for stage progress through ES2 and then quits the
 * application. Start turns on the window's own camera and event system only when DataManager has
 * no current scene name. Each stage button passes a stage id to steppers, then calls
 * OnClickSaveButton. That method builds per-stage lists from the static ClearedId and saves them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

public class PlayerPrefsTool : MonoBehaviour {

	public GameObject MainCameraGo;
	public GameObject EventSystemGo;

	public static int ClearedId;

	public ClearedStageIdSteppers steppers;

	// Use this for initialization
	void Start () {

		// An empty current scene name shows the camera and event system; any other name hides
		// them.
		if (DataManager.Instance.CurSceneName == string.Empty) {
			MainCameraGo.SetActive(true);
			EventSystemGo.SetActive(true);
		}
		else {
			MainCameraGo.SetActive(false);
			EventSystemGo.SetActive(false);
		}

		OnClickLoadButton();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickCloseButton() {
		SceneManager.UnloadScene(SceneNames.PlayerPrefsWindow);
	}

	public void OnClickLoadButton() {
	
	}

	public void OnClickClearStage8Button() {
		steppers.SetClearedId(8);
		OnClickSaveButton();
	}

	public void OnClickClearStage18Button() {
		steppers.SetClearedId(18);
		OnClickSaveButton();
	}

	public void OnClickClearStage28Button() {
		steppers.SetClearedId(28);
		OnClickSaveButton();
	}

	public void OnClickClearStage38Button() {
		steppers.SetClearedId(38);
		OnClickSaveButton();
	}

	public void OnClickClearStage48Button() {
		steppers.SetClearedId(48);
		OnClickSaveButton();
	}
		
	public void OnClickClearStage1Button() {
		steppers.SetClearedId(1);
		OnClickSaveButton();
	}

	public void OnClickClearStage7Button() {
		steppers.SetClearedId(7);
		OnClickSaveButton();
	}

	public void OnClickClearStage16Button() {
		steppers.SetClearedId(16);
		OnClickSaveButton();
	}

	public void OnClickClearStage22Button() {
		steppers.SetClearedId(22);
		OnClickSaveButton();
	}

	public void OnClickSaveButton() {

		List<int> stageStateList = new List<int>();

		List<int> scoreList = new List<int>();
		List<int> numClearList = new List<int>();
		List<int> numGameOverList = new List<int>();

		Debug.Log("ClearedId = " + ClearedId);
		Debug.Log("---------");

		for (int i = 0; i < Const.NUM_STAGES; i++) {
			int score = 0;

			// Integer Random.Range excludes its max, so stages 0 through ClearedId get a score of
			// 1 to 3 and later stages get 0.
			if (i <= ClearedId) {
				score = UnityEngine.Random.Range(1,4); // to exclude max
			}

			scoreList.Add(score);
			// The growing list is saved on every pass, so the last save holds all NUM_STAGES
			// entries.
			ES2.Save(scoreList, PrefsDataManager.KEY_STAGE_SCORE);
		}

		for (int i = 0; i < Const.NUM_STAGES; i++) {
			int stageState = 0;

			if (i <= ClearedId) {
				stageState |= BitFlags.BIT_STAGE_STATE_CLEARED;
			}

			// With ClearedId 8, stages 0 to 8 are cleared and playable, stage 9 is only playable,
			// and stage 10 onward is locked.
			if (i <= ClearedId + 1) {
				stageState |= BitFlags.BIT_STAGE_STATE_PLAYABLE;
			}
			else {
				stageState |= BitFlags.BIT_STAGE_STATE_LOCKED;
			}

			// This log is written before the star bonus bits are added, so it never shows them.
			string aa = System.Convert.ToString(stageState, 2);
			Debug.Log(i + ", stageState is " + aa);

			int numScore = scoreList[i];

			// A score of 1 or 0 sets neither bonus bit.
			if (numScore == 3) {
				stageState |= BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS;
			}
			if (numScore == 2) {
				stageState |= BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS;
			}

			stageStateList.Add(stageState);
			ES2.Save(stageStateList, PrefsDataManager.KEY_STAGE_STATE);
		}

		for (int i = 0; i < Const.NUM_STAGES; i++) {
			int numClear = 0;

			if (i <= ClearedId) {
				// Cleared stages get a clear count of 2 to 7.
				numClear = UnityEngine.Random.Range(2,8); // to exclude max
			}

			numClearList.Add(numClear);
			ES2.Save(numClearList, PrefsDataManager.KEY_STAGE_NUM_CLEAR);
		}

		for (int i = 0; i < Const.NUM_STAGES; i++) {
			int numGameOver = 0;

			if (i <= ClearedId) {
				numGameOver = UnityEngine.Random.Range(1,4); // to exclude max
			}

			numGameOverList.Add(numGameOver);
			ES2.Save(numGameOverList, PrefsDataManager.KEY_STAGE_NUM_GAMEOVER);
		}


		// These values are the same on every save, whatever ClearedId is.
		ES2.Save(190, PrefsDataManager.KEY_NUM_COIN);
		ES2.Save(3, PrefsDataManager.KEY_NUM_ENERGYBAR);
		ES2.Save(false, PrefsDataManager.KEY_RATE_DONE);
		ES2.Save(false, PrefsDataManager.KEY_DID_GET_ENERGYBAR);
		ES2.Save(false, PrefsDataManager.KEY_SAW_ENDING);


		Debug.Log("Save Succeed! ClearedId is " + ClearedId);

		Application.Quit();
	}

	public void OnClickDeleteButton() {
		// Wipes all saved data through PrefsDataManager, then quits like the save path.
		PrefsDataManager.DeleteAllData();

		Debug.Log("Delete Succeed!");

		Application.Quit();
	}
}
