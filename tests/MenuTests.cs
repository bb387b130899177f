/*
 * Drives the menu and hint windows from the stage-select map: the sound switches, the Game Center
 * button, language, deleting the save, the credit links and the hint cards. Most tests boot twice
 * so that the map comes up without the first-play popup. They then tap named buttons through the
 * host and check the shown texts and muted sources. They also check the values a later Boot reads
 * back from the save, and the analytics object's recorded events and screens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>A second launch on the same save: the stage-select screen without the first-play popup.</summary>
	Host BootToStageSelect()
	{
		// The first boot spends the first-play popup, so the second comes up on the map with the
		// menu button showing.
		Boot();
		Boot();
		Assert.True(GUIManager.Instance.MenuButton.gameObject.activeInHierarchy);
		return host;
	}

	void OpenMenu()
	{
		host.Tap("GUIManager.MenuButton");
		host.Wait(1);
		Assert.Contains(SceneNames.MenuWindow, SceneManager.Loaded);
	}

	/// <summary>AudioPlayer's kept sources: the looping one is the music.</summary>
	static AudioSource Source(bool bgm)
	{
		// Single throws unless exactly one AudioSource on AudioPlayer matches. This also checks
		// that there is one looping music source and one non-looping sound-effect source.
		return Object.FindObjectsOfType<AudioSource>().Single(a => a.gameObject.name == "AudioPlayer" && a.loop == bgm);
	}

	static bool Tracked(string action)
	{
		// Returns true once googleAnalytics has recorded any event with that action.
		return GAManager.Instance.googleAnalytics.StandInEvents.Any(e => e.StandInAction == action);
	}

	[Fact]
	public void SoundSwitchesMuteAndSurviveRestartGameCenterAndBack()
	{
		BootToStageSelect();
		OpenMenu();
		Assert.False(Source(true).mute);
		// Each switch mutes only its own source.
		host.Tap("MenuWindow.BgmSwitchButton");
		host.Tap("MenuWindow.SeSwitchButton");
		host.Wait(0.5f);
		Assert.True(Source(true).mute);
		Assert.True(Source(false).mute);

		host.Tap("MenuWindow.SettingPage.GameCenterButton");
		// iOSRankingUtility.Auth counts each call and answers not signed in, so one tap makes
		// exactly one sign-in request.
		Assert.Equal(1, iOSRankingUtility.StandInAuthCount);

		host.Tap("MenuWindow.BackButton");
		host.Wait(1);
		Assert.DoesNotContain(SceneNames.MenuWindow, SceneManager.Loaded);
		Assert.True(GUIManager.Instance.MenuButton.gameObject.activeInHierarchy);
		Assert.False(Shows("Huh? Where am I?"));

		// Boot turns both switches on before starting, so any muting seen after it comes from the
		// save.
		Boot();
		Assert.False(DataManager.Instance.EnablePlayBgm);
		Assert.True(Source(true).mute);
		Assert.True(Source(false).mute);
		OpenMenu();
		// The saved off state also shows on the music switch, whose button rests at local x 90.
		Assert.Equal(90f, Object.FindObjectOfType<MenuWindow>().BgmSwitchButton.ButtonRt.localPosition.x);
		// Switching music back on leaves sound effects muted, because the two switches are kept
		// apart.
		host.Tap("MenuWindow.BgmSwitchButton");
		host.Wait(0.5f);
		Assert.False(Source(true).mute);
		Assert.True(Source(false).mute);
	}

	[Fact]
	public void LanguageToggleChangesShownStringsAndIsSaved()
	{
		BootToStageSelect();
		OpenMenu();
		Assert.True(Shows("Settings"));
		// The Language page opens first, then the Japanese toggle. The Settings heading becomes 設定
		// at once, and every language toggle stays interactable.
		host.Tap("MenuWindow.LanguageToggle");
		host.Wait(0.5f);
		host.Tap("LanguagePage.JapaneseToggle");
		host.Wait(0.5f);
		Assert.True(Shows("設定"));
		Assert.False(Shows("Settings"));
		Assert.True(Object.FindObjectOfType<LanguagePage>().ListLangToggles.All(t => t.Interactable));

		// The choice is saved, so after a reboot the language is still Japanese.
		Boot();
		Assert.Equal(Const.LANG_JAPANESE, DataManager.Instance.SelectedLanguage);
		OpenMenu();
		Assert.True(Shows("設定"));
	}

	[Fact]
	public void DeleteAsksThenResetsProgressCoinsAndBarsAndBackShowsFirstPlayPopup()
	{
		Boot();
		// The progress is set directly: 120 coins, 3 bars, and stage 0 cleared with 3 stars. The
		// Boot that follows finds it saved, with the map cube one step along the path at index 1.
		DataManager.Instance.NumCoin = 120;
		DataManager.Instance.NumEnergyBar = 3;
		DataManager.Instance.SetSelectedStageId(0);
		StageDataManager.OnGameClear(3);
		Boot();
		Assert.Equal(0, StageDataManager.GetClearedStageId());
		Assert.Equal(1, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
		OpenMenu();

		host.Tap("MenuWindow.SettingPage.DeleteDataButton");
		host.Wait(0.5f);
		Assert.True(Shows("Delete all save data?"));
		// Switching to the credit page hides the delete question at once.
		host.Tap("MenuWindow.CreditToggle");
		Assert.False(Shows("Delete all save data?"));
		host.Wait(0.5f);
		host.Tap("MenuWindow.SettingToggle");
		host.Wait(0.5f);
		host.Tap("MenuWindow.SettingPage.DeleteDataButton");
		// No keeps everything, so the coins stay at 120.
		host.Tap("SettingPage.DeleteNoButton");
		Assert.False(Shows("Delete all save data?"));
		Assert.Equal(120, DataManager.Instance.NumCoin);

		host.Tap("MenuWindow.SettingPage.DeleteDataButton");
		host.Wait(0.5f);
		// Yes resets the coins and bars to 0, the cleared stage to -1 and the path index to 0. It
		// also puts the map cube on the cell of path index 0 straight away.
		host.Tap("SettingPage.DeleteYesButton");
		host.Wait(1.5f);
		Assert.True(Shows("Save data deleted."));
		Assert.Equal(0, DataManager.Instance.NumCoin);
		Assert.Equal(0, DataManager.Instance.NumEnergyBar);
		Assert.Equal(-1, StageDataManager.GetClearedStageId());
		Assert.Equal(0, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
		var start = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex(0);
		var player = LevelManager.Instance.cubePlayer;
		Assert.True(player != null);
		Assert.Equal(((int)start.x, (int)start.y), (player.cx, player.cy));

		host.Tap("SettingPage.CloseButton");
		host.Tap("MenuWindow.BackButton");
		host.Wait(1);
		// With the save deleted, going back shows the first-play greeting again, and the next Boot
		// finds the reset values saved.
		Assert.True(Shows("Huh? Where am I?"));

		Boot();
		Assert.Equal(0, DataManager.Instance.NumCoin);
		Assert.Equal(-1, StageDataManager.GetClearedStageId());
	}

	[Fact]
	public void CreditLinksOpenTheirAddressesAndTrackEvents()
	{
		BootToStageSelect();
		OpenMenu();
		host.Tap("MenuWindow.CreditToggle");
		host.Wait(0.5f);
		// Both links land in Application.OpenedURLs in tap order. The mail link's subject is the
		// hashtag without spaces or '#', compared ignoring case.
		host.Tap("CreditPage.TwitterButton");
		host.Tap("CreditPage.MailButton");
		Assert.Equal(2, Application.OpenedURLs.Count);
		Assert.Equal(Const.CREDIT_URL_TWITTER, Application.OpenedURLs[0]);
		// The subject is the app's name, the hashtag's word.
		Assert.Equal(Const.CREDIT_MAIL_TO + "?subject=" + Const.TWEET_HASHTAG.Trim(' ', '#') + "&body=", Application.OpenedURLs[1], ignoreCase: true);
		Assert.True(Tracked(GAManager.GA_ACTION_LINK_TWITTER_SSK));
		Assert.True(Tracked(GAManager.GA_ACTION_LINK_EMAIL));
	}

	[Fact]
	public void CardFlipsAndAllOpenCardsShuffle()
	{
		BootToStageSelect();
		host.Tap("GUIManager.HowToButton");
		host.Wait(1.5f);
		var window = Object.FindObjectOfType<HintWindow>();
		var cells = window.ListHintCell;
		Assert.True(Shows("Swipe diagonally to roll the cube one square."));
		// The hint screen must be tracked exactly once for this opening.
		Assert.Single(GAManager.Instance.googleAnalytics.StandInScreens, s => s == GAManager.GA_SCREEN_HINT);

		// Opening card 0 makes it non-interactable, slides its info to y 0 and shows big image 0,
		// while card 1 stays interactable.
		host.Tap("HintWindow.ListHintCell0");
		host.Wait(1);
		Assert.False(cells[0].interactable);
		Assert.Equal(0f, cells[0].InfoRt.anchoredPosition.y);
		Assert.True(cells[1].interactable);
		Assert.Same(cells[0].ListBigCharImages[0], cells[0].BitCharImage.sprite);

		for (int i = 1; i < 5; i++) host.Tap("HintWindow.ListHintCell" + i);
		host.Wait(2);
		// Once all five cards are open they shuffle, and the test expects exactly these image
		// indices for cards 0 to 4.
		int[] shuffled = { 6, 7, 8, 8, 5 };
		for (int i = 0; i < 5; i++) Assert.Same(cells[i].ListBigCharImages[shuffled[i]], cells[i].BitCharImage.sprite);

		// Back unloads HintWindow, and the map's how-to button is shown again.
		host.Tap("HintWindow.BackButton");
		host.Wait(1);
		Assert.DoesNotContain(SceneNames.HintWindow, SceneManager.Loaded);
		Assert.True(GUIManager.Instance.HowToButton.gameObject.activeInHierarchy);
	}
}
