/*
 * Collects the game's fixed settings as static fields that other code reads by name: build
 * switches, stage and ruler counts, language keys and font names, in-app purchase product ids and
 * a coin price, audio asset paths, link and share strings, and ad identifiers. The banner
 * components read IsBannerEnable, IsBannerDistribution, the Android test device id and the Android
 * unit ids from here. GAManager reports BundleVersion to analytics.
 */
using UnityEngine;

public class Const {

	// テストかどうか
	public static readonly bool IsShowDevelopUI = false;
	public static readonly bool IsUnityAdsTestMode = false;

	// version 毎に変更
	public static readonly string BundleVersion = "1.0.5";


	// constant value
	public static readonly int NUM_RULERS = 100;
	/// <summary>
	/// There are 50 stages, and NUM_RULERS is 100. Both are readonly statics, so their values are
	/// fixed once the class is initialised and cannot be reassigned.
	/// </summary>
	public static readonly int NUM_STAGES = 50;

	// 言語
	public static readonly string LANG_JAPANESE	= "japanese";
	public static readonly string LANG_ENGLISH	= "english";

	public static readonly string FontName_En = "Ubuntu-Bold";
	/// <summary>
	/// The font names pair with the language keys above: FontName_En for english and FontName_Jp
	/// for japanese.
	/// </summary>
	public static readonly string FontName_Jp = "mplus-2c-bold";

	// IAP
	public static readonly int PRICE_ENERGYBAR5_WITH_COIN = 200;

	/// <summary>
	/// Unlike the rest, the product ids are plain static fields rather than readonly, so any code
	/// can reassign them at run time. The three differ only in their bundle-size suffix.
	/// </summary>
	public static string IAP_PRODUCT_ENERGYBAR5		= "io.priralia.fill6.energybar5";
	public static string IAP_PRODUCT_ENERGYBAR12	= "io.priralia.fill6.energybar12";
	public static string IAP_PRODUCT_ENERGYBAR20	= "io.priralia.fill6.energybar20";

	// SEパス
	// BGM
	public static readonly string	BGM_MAIN_AMBIENCE					= "Sounds/bgm_main_ambience";
	/// <summary>
	/// Each audio entry is an asset path under the Sounds folder, so renaming or moving a sound
	/// file means updating its path here.
	/// </summary>
	public static readonly string	BGM_STAGE_CLEAR						= "Sounds/bgm_stage_clear";
	public static readonly string	BGM_MONOLITH_LOOP					= "Sounds/bgm_datakids_loop";

	// SE
	public static readonly string 	SE_INTRO							= "Sounds/altoFX-01";
	public static readonly string 	SE_BTN_BASIC						= "Sounds/se_btn_basic";
	public static readonly string 	SE_BTN_CASH_REGISTER				= "Sounds/se_btn_cash_register";
	public static readonly string 	SE_STAR_GET							= "Sounds/se_coin_get";
	public static readonly string 	SE_STAGECLEAR						= "Sounds/se_stageclear";
	public static readonly string 	SE_STAGECLEAR_GORGEOUS_STAR2		= "Sounds/se_stageclear_gorgeous_star2";
	public static readonly string 	SE_STAGECLEAR_GORGEOUS_STAR3		= "Sounds/se_stageclear_gorgeous_star3";
	public static readonly string 	SE_GAMEOVER							= "Sounds/se_gameover";
	public static readonly string 	SE_DELETEDATA						= "Sounds/se_delete_data_alert";
	public static readonly string 	SE_TAP_FILL							= "Sounds/se_tap_fill";
	public static readonly string 	SE_COLLIDE_MONOLITH					= "Sounds/se_collide_monolith";
	public static readonly string 	SE_FALL_LAND						= "Sounds/se_fall_land";
	public static readonly string 	SE_SHOW_BONUS_ENTER					= "Sounds/se_show_bonus_enter";
	public static readonly string 	SE_SHOW_BONUS_EXIT					= "Sounds/se_show_bonus_exit";
	public static readonly string 	SE_UI_INDICATOR_STAR				= "Sounds/se_ui_indicator_star";
	public static readonly string 	SE_UI_INDICATOR_UNLOCK				= "Sounds/se_ui_indicator_unlock";
	public static readonly string 	SE_BONUS_COIN10						= "Sounds/se_bonus_coin10";
	public static readonly string 	SE_BONUS_COIN5						= "Sounds/se_bonus_coin5";

	public static readonly string 	SE_MOVE_UP							= "Sounds/se_eat_energybar";
	public static readonly string 	SE_WHISTLE							= "Sounds/se_whistle";
	// floor moving sounds
	public static readonly string 	SE_FILL_MOVE_XYLO1					= "Sounds/se_fill_move_xylo1";
	public static readonly string 	SE_FILL_MOVE_XYLO2					= "Sounds/se_fill_move_xylo2";
	// floor special sounds
	public static readonly string 	SE_FILL_FLOOR_PUDDLE				= "Sounds/se_fill_floor_puddle";
	public static readonly string 	SE_FILL_FLOOR_STICKY				= "Sounds/se_fill_floor_sticky";
	public static readonly string 	SE_PUSH_CUBE						= "Sounds/se_push_cube";
	public static readonly string 	SE_FILL_HIT_POISON					= "Sounds/se_fill_hit_poison";
	public static readonly string 	SE_FILL_HIT_OBJECT					= "Sounds/se_fill_hit_object";
	public static readonly string 	SE_FILL_HIT_NEEDLE					= "Sounds/se_fill_hit_needle";
	public static readonly string 	SE_FILL_HIT_SWITCH					= "Sounds/se_fill_hit_switch";

	// Mail Form Parameter
	public static readonly string	APP_URL_IOS			= "https://goo.gl/SgpTnk";
	/// <summary>
	/// The Android value uses the store scheme to open the listing by package id. TWEET_HASHTAG
	/// starts with a space so it can be appended directly to share text.
	/// </summary>
	public static readonly string	APP_URL_ANDROID		= "market://details?id=io.priralia.fill6";
	public static readonly string	TWEET_HASHTAG		= " #fill6";
	public static readonly string	CREDIT_URL_TWITTER	= "https://twitter.com/garmevik";
	public static readonly string	CREDIT_MAIL_TO		= "mailto:hello@fill6.example";

	// Remote Config, UnityAds の gameId は アプリ毎に固有の値.プロジェクト毎じゃない
	public static readonly string	UNITY_GAMEID_IOS		= "YOUR_UNITY_GAMEID_IOS";
	public static readonly string	UNITY_GAMEID_ANDROID	= "YOUR_UNITY_GAMEID_ANDROID";

	// ADMOB の 広告ユニットID は プロジェクト毎に固有の値
	public static readonly bool IsBannerEnable	= true;

	// テスト時に印刷して端末に持ち込む、バナーの周期的変化をさせるための変数
	public static readonly bool IsBannerDistribution = true;

	/// <summary>
	/// The Android test device id is attached to banner requests whenever IsBannerDistribution is
	/// false.
	/// </summary>
	public static readonly string ADMOB_BANNER_TEST_DEVICE_IOS				= "YOUR_TEST_DEVICE_ID_IOS";   //D pro
	public static readonly string ADMOB_BANNER_TEST_DEVICE_ANDROID			= "YOUR_TEST_DEVICE_ID_ANDROID";   //X3

	public static readonly string ADMOB_BANNER_UNITID_FOOT_IOS				= "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	/// <summary>
	/// Unit ids are split by platform and banner kind: the footer banner reads the Android FOOT id
	/// and the rectangle banner reads the Android RECTANGLE id.
	/// </summary>
	public static readonly string ADMOB_BANNER_UNITID_FOOT_ANDROID			= "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public static readonly string ADMOB_BANNER_UNITID_RECTANGLE_IOS			= "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public static readonly string ADMOB_BANNER_UNITID_RECTANGLE_ANDROID		= "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";



}
