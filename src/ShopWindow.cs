/*
 * Energy-bar shop window, loaded as its own scene, that sells bars for coins or through in-app
 * purchases. Start records the scene name and initializes IAPManager. It disables the three money
 * buttons, then either fills in their localized prices at once or shows loaders and waits for
 * IAP.InitSucceededAction. Each purchase handler adds bars to DataManager, saves, animates the
 * count and sends an analytics event. The back button slides the window away and unloads the scene
 * only after that tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
using DG.Tweening;
using CompleteProject;

public class ShopWindow : MonoBehaviour
{
	public GameObject MainCameraGo;
	public GameObject EventSystemGo;
	public UIBuyWithCoinButton PurchaseWithCoinButton;
	public RectTransform ShopWindowRt;
	public IAPManager IAP;
	public UIFlatButton Buy5Button;
	public UIFlatButton Buy12Button;
	public UIFlatButton Buy20Button;
	public Text BuyEnergyBar5Label;
	public Text BuyEnergyBar12Label;
	public Text BuyEnergyBar20Label;
	public UILoading UILoading1;
	public UILoading UILoading2;
	public UILoading UILoading3;
	private static TweenCallback co;

	private void Start()
	{
		// Additiveで読み込まれた場合の処理。
		if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.StageSelectScene) {
		} else {
			// Opened over stage select, the window uses that scene's camera and event system;
			// otherwise it enables its own. This check must run before SetSceneName below
			// overwrites CurSceneName.
			MainCameraGo.SetActive (true);
			EventSystemGo.SetActive (true);
		}

		PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.ShopWindow);

		//GA Report
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_SHOP_WINDOW);

		//IAPマネージャー呼び出し。初期化がまだなら初期化する。
		IAP.InitializePurchasing();

		//Coin表示
		if (PersistentSingleton<DataManager>.Instance.NumCoin < Const.PRICE_ENERGYBAR5_WITH_COIN) {
			//Coinが足りない場合はボタンをグレーアウト
			this.PurchaseWithCoinButton.interactable = false;
		}

		//Buyボタンの価格表示がＩＡＰマネージャーの初期化完了を待つので、その間は押せないようにしておく
		Buy5Button.interactable = false;
		Buy12Button.interactable = false;
		Buy20Button.interactable = false;
		// A non-empty EnergyBar5Price is taken to mean that IAP initialization already stored all
		// three prices; only the 5-bar price is checked.
		if (PersistentSingleton<DataManager>.Instance.EnergyBar5Price != string.Empty) {
			//既に初期化されているならそのまま値段を設定
			SetEnergyBarPrice ();
		} else {
			//初期化完了コールバックを追加
			UILoading1.StartLoading ();
			UILoading2.StartLoading ();
			UILoading3.StartLoading ();
			// Once initialization succeeds, SetEnergyBarPrice stops the loaders, re-enables the
			// buttons and copies in the three prices.
			IAP.InitSucceededAction += new System.Action (SetEnergyBarPrice);
		}

		//窓を出す
		//Y
		ShopWindowRt.anchoredPosition = new Vector3 (0.0f, -1200.0f);
		// Slides the window up from 1200 units below to its resting position over 0.45 s.
		ShopWindowRt.DOAnchorPosY (0.0f, 0.45f).SetEase (Ease.OutExpo);
	}

	private void SetEnergyBarPrice ()
	{
		UILoading1.StopLoading ();
		UILoading2.StopLoading ();
		UILoading3.StopLoading ();
		//Buyボタンを押せるように
		Buy5Button.interactable = true;
		Buy12Button.interactable = true;
		Buy20Button.interactable = true;
		//ローカライズされた価格をセット
		BuyEnergyBar5Label.text = PersistentSingleton<DataManager>.Instance.EnergyBar5Price;
		BuyEnergyBar12Label.text = PersistentSingleton<DataManager>.Instance.EnergyBar12Price;
		BuyEnergyBar20Label.text = PersistentSingleton<DataManager>.Instance.EnergyBar20Price;
	}

	public void OnClickPurchaseWithCoinButton()
	{
		// Adds 5 bars and deducts 200 coins, then re-checks affordability. For example, 350 coins
		// become 150, and the button greys out if 150 is below PRICE_ENERGYBAR5_WITH_COIN.
		PersistentSingleton<DataManager>.Instance.NumEnergyBar += 5;
		PrefsDataManager.SaveDidGetEnergyBar();
		PersistentSingleton<DataManager>.Instance.NumCoin -= 200;

		Singleton<GUIManager>.Instance.DoEnergyBarCountUpAnimation();
		Singleton<GUIManager>.Instance.DoCoinCountDownAnimation ();

		//GA Report
		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_BUY_ENERGYBAR, GAManager.GA_ACTION_BUY_WITH_COIN);

		//支払いができないなら購入ボタンをグレイアウト
		if (PersistentSingleton<DataManager>.Instance.NumCoin < Const.PRICE_ENERGYBAR5_WITH_COIN) {
			this.PurchaseWithCoinButton.interactable = false;
		}
	}

	#region 3種類のエナジーバーを購入するボタン

	public void OnClickBuyEnergyBar5Button()
	{
		Debug.Log ("OnClickBuyEnergyBar5Button");
		IAP.BuyEnergyBar5 ();
	}

	public void OnBuyEnergyBar5Complete(){
		Debug.Log ("OnBuyEnergyBar5Complete");
		// Credits 5 bars, plays the register sound, saves and reports the purchase with action
		// suffix "1". The 12- and 20-bar handlers below repeat these steps with suffixes "2" and
		// "3".
		PersistentSingleton<DataManager>.Instance.NumEnergyBar += 5;

		Singleton<GUIManager>.Instance.DoEnergyBarCountUpAnimation();
		AudioPlayer.PlaySe(Const.SE_BTN_CASH_REGISTER);

		PrefsDataManager.SaveDidGetEnergyBar();
		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_BUY_ENERGYBAR, GAManager.GA_ACTION_BUY_WITH_MONEY + "1");
	}

	public void OnClickBuyEnergyBar12Button()
	{
		Debug.Log ("OnClickBuyEnergyBar12Button");
		IAP.BuyEnergyBar12 ();
	}

	public void OnBuyEnergyBar12Complete(){
		Debug.Log ("OnBuyEnergyBar12Complete");
		PersistentSingleton<DataManager>.Instance.NumEnergyBar += 12;

		Singleton<GUIManager>.Instance.DoEnergyBarCountUpAnimation();
		AudioPlayer.PlaySe(Const.SE_BTN_CASH_REGISTER);

		PrefsDataManager.SaveDidGetEnergyBar();
		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_BUY_ENERGYBAR, GAManager.GA_ACTION_BUY_WITH_MONEY + "2");
	}

	public void OnClickBuyEnergyBar20Button()
	{
		IAP.BuyEnergyBar20 ();
	}

	public void OnBuyEnergyBar20Complete(){
		PersistentSingleton<DataManager>.Instance.NumEnergyBar += 20;

		Singleton<GUIManager>.Instance.DoEnergyBarCountUpAnimation();
		AudioPlayer.PlaySe(Const.SE_BTN_CASH_REGISTER);

		PrefsDataManager.SaveDidGetEnergyBar();
		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_BUY_ENERGYBAR, GAManager.GA_ACTION_BUY_WITH_MONEY + "3");
	}
	#endregion

	//閉じるボタン
	public void OnClickBackButton()
	{
		//ステージセレクトへ戻る
		ShopWindowRt.DOAnchorPosY (-1200.0f, 0.4f).SetEase (Ease.InQuart).OnComplete (() => {
			// This runs only when the slide-out tween completes, so the window stays visible while
			// it leaves. The scene name and the stage select UI are restored before the scene
			// unloads.
			PersistentSingleton<DataManager>.Instance.SetSceneName (SceneNames.StageSelectScene);
			Singleton<GUIManager>.Instance.ActivateStageSelectUI();
			UITouchChecker.StartTouchWaiting();
			SceneManager.UnloadScene (SceneNames.ShopWindow);
		});

		//GA Report
		PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);
	}
}
