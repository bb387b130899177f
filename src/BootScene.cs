/*
 * Boot scene startup: it fixes input and frame-rate settings, then after 0.2 seconds blocks touch,
 * records the scene name and waits for app data. Once the data is ready, or at once if it already
 * is, it waits another 0.4 seconds and loads the main game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;

public class BootScene : MonoBehaviour {

	public Camera MainCam;

	AppDataLoader appDataLoader;

	void Start() {
		Input.multiTouchEnabled = false;
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		Debug.logger.logEnabled = false;

		// The coroutine is started by name, so renaming WaitForBootStart breaks this call without
		// a compile error.
		this.StartCoroutine( "WaitForBootStart" );
	}

	private IEnumerator WaitForBootStart(){
		yield return new WaitForSeconds( 0.2f );

		Singleton<InputManager>.Instance.SetKillTouch( true, "BootScene.Start" );
		PersistentSingleton<DataManager>.Instance.SetSceneName( SceneNames.BootScene );

		// 基本データの読み込みが終わったらメインパークに移動する
		appDataLoader = PersistentSingleton<AppDataLoader>.Instance;
		if( appDataLoader.IsDataLoaded() ){
			this.OnLoadAppDataComplete();
		}else{
			appDataLoader.OnLoadAppDataCompleteHandler += OnLoadAppDataComplete;
			appDataLoader.StartLoadAppData();
		}
	}

	private void OnLoadAppDataComplete(){
		// Unsubscribing first keeps a later completion event from loading the scene twice.
		// Removing a handler that was never added, as on the already-loaded path, does nothing.
		appDataLoader.OnLoadAppDataCompleteHandler -= OnLoadAppDataComplete;
		this.StartCoroutine( "WaitForMoveGameMainScene" );
	}

	private IEnumerator WaitForMoveGameMainScene(){
		yield return new WaitForSeconds( 0.4f );
		SceneManager.LoadScene( SceneNames.GameMainScene );
	}

	void Update() {

	}

	public void OnDestroy() {

	}
}
