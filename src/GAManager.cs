/*
 * Sends analytics to Google Analytics through one GoogleAnalyticsV4 component held by a persistent
 * singleton, and keeps the screen, category and action strings that callers pass in. TrackStart
 * opens a session and stamps Const.BundleVersion, TrackScreen and TrackEvent log hits, and
 * TrackEnd stops the session. Each method checks the component first: when it is missing,
 * TrackScreen and TrackEvent only print a message and the session calls do nothing.
 */
using UnityEngine;
using MoreMountains.Tools;

public class GAManager : PersistentSingleton<GAManager> {

	/// <summary>
	/// Public, so it is set from outside the class. Unity's bool check on it is false both when it
	/// is unset and when its object has been destroyed.
	/// </summary>
	public GoogleAnalyticsV4 googleAnalytics;

	// UNITY管理の定数
	// Screen
	public static readonly string GA_SCREEN_BOOT_COMPELETED			= "Boot Completed";
	public static readonly string GA_SCREEN_STAGESELECT				= "StageSelect";
	public static readonly string GA_SCREEN_PLAY_STAGE				= "Play Stage";
	public static readonly string GA_SCREEN_SHOP_WINDOW				= "Shop Window";
	public static readonly string GA_SCREEN_MENU_SETTING			= "Menu Setting";
	public static readonly string GA_SCREEN_MENU_LANGUAGE			= "Menu Language";
	public static readonly string GA_SCREEN_MENU_CREDIT				= "Menu Credit";

	public static readonly string GA_SCREEN_HINT					= "Hint";
	public static readonly string GA_SCREEN_PAUSE_WINDOW			= "Pause Window";
	public static readonly string GA_SCREEN_USE_ENERGYBAR_WINDOW	= "Use EnergyBar Window";

	/// <summary>
	/// Event categories, paired with the GA_ACTION_ values below in TrackEvent.
	/// </summary>
	public static readonly string GA_CATEGORY_TAP					= "Tap";
	public static readonly string GA_CATEGORY_SET_LANGUAGE			= "Set Language";
	public static readonly string GA_CATEGORY_RESULT				= "Result";
	public static readonly string GA_CATEGORY_BUY_ENERGYBAR			= "Buy Energybar";
	
	public static readonly string GA_ACTION_STAGECLEAR_STAR1		= "StageClear Star1";
	public static readonly string GA_ACTION_STAGECLEAR_STAR2		= "StageClear Star2";
	public static readonly string GA_ACTION_STAGECLEAR_STAR3		= "StageClear Star3";
	
	public static readonly string GA_ACTION_GAMEOVER				= "GameOver";
	
	public static readonly string GA_ACTION_RETRY					= "Retry";
	public static readonly string GA_ACTION_BACK_TO					= "Back To StageSelect";
	public static readonly string GA_ACTION_NEXT_STAGE				= "Next Stage";

	public static readonly string GA_ACTION_ENERGYBAR_EAT			= "Energybar Eat";
	public static readonly string GA_ACTION_ENERGYBAR_CANCEL		= "Energybar Cancel";

	public static readonly string GA_ACTION_USE_WHISTLE				= "Use Whistle";

	public static readonly string GA_ACTION_RATE					= "Rate";
	public static readonly string GA_ACTION_SHARE					= "Share";

	public static readonly string GA_ACTION_WATCH_VIDEOAD			= "Watch VideoAd";
	
	public static readonly string GA_ACTION_BUY_WITH_COIN			= "Buy With Coin";	
	public static readonly string GA_ACTION_BUY_WITH_MONEY			= "Buy With Money";	
	
	public static readonly string GA_ACTION_GAMECENTER				= "GameCenter LogIn";
	public static readonly string GA_ACTION_DELETE_DATA				= "Delete Data";
	public static readonly string GA_ACTION_BGM_ON					= "BGM On";
	public static readonly string GA_ACTION_BGM_OFF					= "BGM Off";

	public static readonly string GA_ACTION_SE_ON					= "SE On";
	public static readonly string GA_ACTION_SE_OFF					= "SE Off";
	
	public static readonly string GA_ACTION_LINK_TWITTER_SSK		= "@garmevik";
	public static readonly string GA_ACTION_LINK_EMAIL				= "E-Mail";

	public void TrackStart() {
		if (googleAnalytics) {
			googleAnalytics.StartSession ();
			googleAnalytics.bundleVersion = Const.BundleVersion;
		}
	}

	public void TrackEnd() {
		if (googleAnalytics) {
			// Stops the session on the same component TrackStart used; with none assigned it does
			// nothing.
			googleAnalytics.StopSession ();
		}
	}

	public void TrackScreen( string sceneName ) {
		if (googleAnalytics) {
			// Play Stage screens get the 1-based stage number appended with no space, so selected
			// id 0 is logged as "Play Stage1" and id 9 as "Play Stage10".
			if ( sceneName == GA_SCREEN_PLAY_STAGE ) {
				// Reads the selected id from the DataManager singleton, so the stage must be
				// chosen before this screen is tracked.
				int stageId = DataManager.Instance.GetSelectedStageId ();
				sceneName = GA_SCREEN_PLAY_STAGE + ( stageId + 1 ).ToString();
			}

			Debug.LogFormat("<color=cyan>#################################################### TrackScreen = {0} </color>", sceneName);
			googleAnalytics.LogScreen (sceneName);
		} else {
			Debug.LogWarning("TrackScreen is Null");
		}
	}

	public void TrackEvent( string categoryName, string actionName ) {
		if (googleAnalytics) {
			Debug.LogFormat("<color=cyan>####################### TrackEvent = {0}, {1} </color>", categoryName, actionName);
			// Sends one event hit per call, with only category and action set and no label or
			// value.
			googleAnalytics.LogEvent (new EventHitBuilder ().SetEventCategory (categoryName).SetEventAction (actionName));
		} else {
			Debug.Log ("TrackEvent is Null");
		}
	}
}
