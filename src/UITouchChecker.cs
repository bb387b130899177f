/*
 * Lets other code ask whether a touch belongs to the UI. IsTouch is true while one of the listed
 * windows is the current scene, while a button is held, during a short wait after release, while
 * the word popup is shown, or while the EventSystem has a selected object. Update counts down the
 * wait.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using MoreMountains.Tools;

public class UITouchChecker : MonoBehaviour {
	
	public static bool isWaiting;
	public static int waitCount;
	
	public static bool IsTouch () {
		if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.MenuWindow ||
			PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.StageConfirmWindow ||
			PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.ShopWindow ||
			PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.PauseWindow ||
			PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.UseEnergyBarWindow ||
			PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.GameClearWindow ||
			PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.GameOverWindow) {
			return true;
		}
		
		// Set true by a button on pointer down and false on pointer up.
		if (IsButtonTouch) {
			return true;
		}
		
		if (isWaiting) {
			return true;
		}
		
		if (Singleton<GUIManager>.Instance.WordPopup.gameObject.activeInHierarchy) {
			return true;
		}
		
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem != null && eventSystem.currentSelectedGameObject != null) {
			return true;
		}
		
		return false;
	}
	
	public static bool IsButtonTouch = false;
	
	/// <summary>
	/// The wait is counted in frames, not seconds: it ends on the 21st Update after the start, and
	/// only while a UITouchChecker is active in the scene.
	/// </summary>
	public static void StartTouchWaiting () {
		isWaiting = true;
		waitCount = 0;
	}
	
	void Update () {
		if (isWaiting) {
			waitCount++;
			
			if (waitCount > 20) {
				isWaiting = false;
			}
		}
	}
}
