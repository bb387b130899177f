/*
 * Tests the shop window and when the map suggests it. It covers coin and store purchases checked
 * against saved ES2 values, StandInStore's prices and answers, the shop button's bar animation and
 * the recorded analytics. Most tests seed a returning player's save with a coin count and boot.
 * They open the shop only once the prices are shown, because StandInStore answers a frame later.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>Boots a returning player whose save, written by the game's own saving code, holds that many coins.</summary>
	Host BootWithCoins(int coins, bool boughtBarsBefore = false)
	{
		// Reset comes first so the saves below go into this test's SaveDir, which Boot's Start
		// then uses. The coins are set through DataManager, so the game's own code writes them.
		Engine.Reset(null, SaveDir);
		PrefsDataManager.SaveLanguage();
		if (boughtBarsBefore) PrefsDataManager.SaveDidGetEnergyBar();
		DataManager.Instance.NumCoin = coins;
		return Boot();
	}

	/// <summary>Taps the shop button and waits until the store's prices are on the buttons.</summary>
	void OpenShop()
	{
		host.Tap("GUIManager.ShopButton");
		// StandInStore prices products by the order they were added, so 2.99 USD is the third
		// product's price. RunUntil gives up after 3 seconds.
		Assert.True(Engine.RunUntil(() => Shows("2.99 USD"), 3), "shop prices");
	}

	/// <summary>Whether the shop button's bar rises to its attention height within a few seconds.</summary>
	bool ShopButtonBobs()
	{
		var bar = GUIManager.Instance.ShopButton.BarImageRt;
		// RunUntil returns false if the bar never comes within 0.5 of (29.3, 33.4) in 4 seconds,
		// and that false is how the test sees that no bob happened.
		return Engine.RunUntil(() => System.Math.Abs(bar.anchoredPosition.x - 29.3f) < 0.5f && System.Math.Abs(bar.anchoredPosition.y - 33.4f) < 0.5f, 4);
	}

	/// <summary>
	/// The value is read back from ES2, so the assertions check what was saved and not only what is
	/// held in memory.
	/// </summary>
	static int SavedInt(string key) { return ES2.Load<int>(key); }

	[Fact]
	public void CoinButtonBuysFiveBarsAndBackReturnsToTheMap()
	{
		BootWithCoins(450);
		OpenShop();
		// Starting at 450 coins, 250 are left on the counter and in the save, so the coin price is
		// 200. Five bars and the got-bar flag are saved, and the event is tracked.
		host.Tap("ShopWindow.PurchaseWithCoinButton");
		host.Wait(1);
		Assert.Contains("250", host.Texts());
		Assert.Equal(250, SavedInt(PrefsDataManager.KEY_NUM_COIN));
		Assert.Equal(5, SavedInt(PrefsDataManager.KEY_NUM_ENERGYBAR));
		Assert.True(ES2.Load<bool>(PrefsDataManager.KEY_DID_GET_ENERGYBAR));
		Assert.Contains(GAManager.Instance.googleAnalytics.StandInEvents, e => e.ToString() == "Buy Energybar/Buy With Coin");

		host.Tap("ShopWindow.BackButton");
		host.Wait(1);
		Assert.DoesNotContain(SceneNames.ShopWindow, SceneManager.Loaded);
		Assert.False(Shows("0.99 USD"));
		Assert.True(GUIManager.Instance.ShopButton.gameObject.activeInHierarchy && GUIManager.Instance.ShopButton.interactable);
		Assert.True(GUIManager.Instance.CoinCounter.gameObject.activeInHierarchy);
		// Bars bought: the shop is no longer suggested, though 250 coins remain.
		Assert.False(ShopButtonBobs());
	}

	[Fact]
	public void TooFewCoinsCannotPressTheCoinButton()
	{
		// 150 is below the 200 price, so the coins stay at 150, no bars are added and the got-bar
		// key is never written.
		BootWithCoins(150);
		OpenShop();
		host.Tap("ShopWindow.PurchaseWithCoinButton");
		host.Wait(1);
		Assert.Equal(150, SavedInt(PrefsDataManager.KEY_NUM_COIN));
		Assert.Equal(0, DataManager.Instance.NumEnergyBar);
		Assert.False(ES2.Exists(PrefsDataManager.KEY_DID_GET_ENERGYBAR));
	}

	[Fact]
	public void StorePricesShowAndAnUnpaidPurchaseGrantsNothing()
	{
		BootWithCoins(0);
		OpenShop();
		Assert.True(Shows("0.99 USD") && Shows("1.99 USD"));
		// Without PayNextPurchase, StandInStore answers UserCancelled. The host's records show
		// that answer, and nothing is granted.
		host.Tap("ShopWindow.Buy12Button");
		host.Wait(1);
		Assert.Contains("purchase: purchase failed: " + Const.IAP_PRODUCT_ENERGYBAR12 + " (UserCancelled)", host.Records());
		Assert.Equal(0, DataManager.Instance.NumEnergyBar);
		Assert.False(ES2.Exists(PrefsDataManager.KEY_DID_GET_ENERGYBAR));
	}

	[Fact]
	public void PaidPurchasesHandEachProductsBarsToTheShop()
	{
		BootWithCoins(0);
		OpenShop();
		// The bars add up: 5, then 5 + 12 = 17, then 17 + 20 = 37. Each purchase is paid by
		// setting PayNextPurchase just before its tap, and StandInStore clears the flag once it is
		// used.
		int[] expected = { 5, 17, 37 };
		string[] buttons = { "ShopWindow.Buy5Button", "ShopWindow.Buy12Button", "ShopWindow.Buy20Button" };
		for (int i = 0; i < 3; i++)
		{
			StandInStore.PayNextPurchase = true;
			host.Tap(buttons[i]);
			host.Wait(1);
			Assert.Equal(expected[i], SavedInt(PrefsDataManager.KEY_NUM_ENERGYBAR));
			Assert.Contains(expected[i].ToString(), host.Texts());
		}
		Assert.True(ES2.Load<bool>(PrefsDataManager.KEY_DID_GET_ENERGYBAR));
		// These three events must appear in this order, one per paid product, and no other event
		// may be recorded since the boot.
		Assert.Equal(new[] { "Buy Energybar/Buy With Money1", "Buy Energybar/Buy With Money2", "Buy Energybar/Buy With Money3" },
			GAManager.Instance.googleAnalytics.StandInEvents.Select(e => e.ToString()));
	}

	/// <summary>
	/// With 450 coins and no bar ever bought, the shop is suggested. With a bar bought before, or
	/// with 150 coins (below the price), it is not. Both DataManager's flag and the button's bob
	/// must agree.
	/// </summary>
	[Theory]
	[InlineData(450, false, true)]
	[InlineData(450, true, false)]
	[InlineData(150, false, false)]
	public void ShopIsSuggestedOnlyWithEnoughCoinsAndNoBarEverBought(int coins, bool boughtBarsBefore, bool suggested)
	{
		BootWithCoins(coins, boughtBarsBefore);
		Assert.Equal(suggested, DataManager.Instance.IsShowSuggestPopup);
		Assert.Equal(suggested, ShopButtonBobs());
	}

	[Fact]
	public void AClearThatBringsCoinsToThePriceMakesTheMapSuggestTheShop()
	{
		// The prefs tool saves stages 0-1 cleared, 190 coins and no bar ever bought. The footer banner hides for the clear.
		Start("920_PlayerPrefsTool");
		host.Tap("PlayerPrefsTool.steppers.Increase1");
		host.Tap("PlayerPrefsTool.SaveButton");
		Boot();
		ClosePopup();
		host.Wait(2);
		host.Swipe("downright");
		host.Wait(1.5f);
		EnterStage();
		// Four rolls clear stage 3. The clear's coins lift the saved 190 to at least the coin
		// price, which is checked after the map returns.
		Roll("downright", "downright", "downleft", "downleft");
		Assert.True(Engine.RunUntil(() => Shows("Stage3 Cleared!"), 5), "clear");
		// The first recorded banner is the footer. It is hidden while the clear shows and shown
		// again once the map suggests the shop.
		var footer = BannerView.StandInBanners[0];
		Assert.False(footer.StandInShown);
		host.Wait(12);
		host.Tap("StageClearWindow.StageSelectButton");
		host.Wait(3);
		ClosePopup();
		Assert.True(Engine.RunUntil(() => Shows(Localizer.GetLocalizedString(LocalizeKeys.WordFillSuggestBuyEnergyBar1)), 6), "suggest");
		Assert.True(DataManager.Instance.NumCoin >= Const.PRICE_ENERGYBAR5_WITH_COIN);
		Assert.True(footer.StandInShown);
	}

	[Fact]
	public void AnalyticsGetsScreensAndSessionEndAndStart()
	{
		BootWithCoins(0);
		// A pause and a resume record a session stop followed by a start.
		Engine.Pause(true);
		Engine.Pause(false);
		OpenShop();
		var ga = GAManager.Instance.googleAnalytics;
		Assert.Equal(new[] { "stop", "start" }, ga.StandInSessions);
		// The screens must come in this order: boot completed, stage select, shop window.
		Assert.Equal(new[] { GAManager.GA_SCREEN_BOOT_COMPELETED, GAManager.GA_SCREEN_STAGESELECT, GAManager.GA_SCREEN_SHOP_WINDOW }, ga.StandInScreens);
	}
}
