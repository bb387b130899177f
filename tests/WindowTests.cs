/*
 * Plays the game's stage clear, game over, pause, energy bar and stage confirm windows, and the
 * whistle, with the host taps, swipes and rolls a player makes. It checks the shown labels, the
 * coins and stage-state bits saved with ES2, the ad and banner state, and the share capture. Tests
 * either play stage 1 on a fresh save, or call PrepareSave to run the game's own clear code for
 * earlier stages and then Launch again before entering a stage. ClearStage1 and LoseStage1 fix the
 * roll sequences for a given star count or a loss. TapThroughPopup handles buttons that show the
 * word popup first.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class WindowTests : GameTest
{
	/// <summary>
	/// Scene names of the windows; tests look for them in SceneManager.Loaded to tell whether a
	/// window is open.
	/// </summary>
	const string Clear = "500_StageClearWindow", Over = "600_GameOverWindow", Pause = "410_PauseWindow", Energy = "420_UseEnergyBarWindow",
		Confirm = "210_StageConfirmWindow";

	/// <summary>
	/// Fails the test with the given text when done is still false after the given number of
	/// seconds.
	/// </summary>
	void Until(Func<bool> done, float seconds, string what) { Assert.True(Engine.RunUntil(done, seconds), what); }

	/// <summary>Boots into the map (its intro over); the first launch's talk is tapped away.</summary>
	Host Launch()
	{
		Boot();
		ClosePopup();
		host.Wait(1);
		return host;
	}

	/// <summary>
	/// A save folder as the game leaves it: the first launch, then the game's own saving code clears the first
	/// stages and sets the energy bars; the statics a new process starts with are put back.
	/// </summary>
	void PrepareSave(int clearedStages, int energyBars = 0)
	{
		Launch();
		// Each stage index from 0 up to clearedStages - 1 is selected and passed to OnGameClear
		// with the same argument, 1.
		for (int i = 0; i < clearedStages; i++)
		{
			DataManager.Instance.SetSelectedStageId(i);
			StageDataManager.OnGameClear(1);
		}
		// The energy test launches again after this and reads 1 from KEY_NUM_ENERGYBAR.
		DataManager.Instance.NumEnergyBar = energyBars;
	}

	/// <summary>Level 000 (four cells in a row, a puddle on the third, 7 moves) cleared with 5, 3 or 1 moves left: three, two or one star.</summary>
	void ClearStage1(int stars)
	{
		// Each downright-upleft pair rolls out and back, costing two moves without moving ahead.
		// Trace for 7 moves: 2 rolls leave 5 (three stars), 4 rolls leave 3 (two stars), 6 rolls
		// leave 1 (one star). Any other value takes the three-star path.
		if (stars == 2) Roll("downright", "upleft");
		if (stars == 1) Roll("downright", "upleft", "downright", "upleft");
		Roll("downright", "downright");
		// The share button becoming active within 15 s is taken as the sign that the window's
		// buttons are shown.
		Until(() => SceneManager.Loaded.Contains(Clear), 3, "clear window");
		Until(() => Object.FindObjectOfType<StageClearWindow>().ShareButton.activeSelf, 15, "clear window's buttons");
	}

	/// <summary>Level 000 run out of moves.</summary>
	void LoseStage1()
	{
		// Seven rolls never make two downright rolls in a row, so all 7 moves are spent without
		// reaching the puddle two cells ahead.
		Roll("downright", "upleft", "downright", "upleft", "downright", "upleft", "downright");
		Until(() => SceneManager.Loaded.Contains(Over), 5, "game over window");
		Until(() => Object.FindObjectOfType<GameOverWindow>().ShareButton.activeSelf, 10, "game over window's buttons");
	}

	/// <summary>A window button whose handler first shows a line in the word popup, which a tap closes.</summary>
	void TapThroughPopup(string button)
	{
		host.Tap(button);
		host.Wait(0.5f);
		ClosePopup();
		host.Wait(1);
	}

	static string Moves { get { return GUIManager.Instance.MoveCounter.CounterLabel.text; } }
	/// <summary>
	/// Reads what ES2 saved, not a label, so the coin checks are against the stored value.
	/// </summary>
	static int Coins { get { return ES2.Load<int>(PrefsDataManager.KEY_NUM_COIN); } }
	/// <summary>
	/// One entry of the saved stage-state list, indexed from 0; tests mask it with BitFlags to see
	/// which rewards were recorded.
	/// </summary>
	static int SavedState(int stage) { return ES2.LoadList<int>(PrefsDataManager.KEY_STAGE_STATE)[stage]; }
	/// <summary>The banner the window made last (the footer banner is made at boot).</summary>
	static BannerView Rectangle { get { return BannerView.StandInBanners.Last(); } }

	[Fact]
	public void ClearWindowShowsStarsPaysFirstThreeStarBonusAndGoesBackToTheMap()
	{
		PlayFirstStage();
		ClearStage1(3);
		var window = Object.FindObjectOfType<StageClearWindow>();
		Assert.True(window.Star1.activeSelf && window.Star2.activeSelf && window.Star3.activeSelf);
		Assert.True(window.Plus10.activeSelf);
		Assert.True(Shows("Stage1 Cleared!"));
		// On a fresh save, a first three-star clear pays 10 coins and records the three-star bonus
		// bit.
		Assert.Equal(10, Coins);
		Assert.NotEqual(0, SavedState(0) & BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS);
		// The banner is kept so the test can check that this same one is hidden after leaving the
		// window.
		var rectangle = Rectangle;
		Assert.True(rectangle.StandInShown);
		// The first clear of stage 1 offers only the way back to the map.
		Assert.False(window.RetryButton.activeSelf || window.NextStageButton.activeSelf);

		TapThroughPopup("StageClearWindow.StageSelectButton");
		Assert.DoesNotContain(Clear, SceneManager.Loaded);
		Assert.False(rectangle.StandInShown);
		Assert.Equal(SceneNames.StageSelectScene, DataManager.Instance.CurSceneName);
		Until(() => GUIManager.Instance.GoStageButton.activeSelf, 8, "map");
		Assert.True(GameMainScene.Instance.SelectLevel.gameObject.activeSelf);
		Assert.False(GUIManager.Instance.GameHeader.activeSelf);
	}

	[Fact]
	public void ClearBonusIsPaidOncePerGradeAndRetryPlaysTheStageAgain()
	{
		// Stage 1 was already cleared once by PrepareSave; Launch boots again on that save.
		PrepareSave(1);
		Launch();
		EnterStage();
		ClearStage1(2);
		var window = Object.FindObjectOfType<StageClearWindow>();
		Assert.True(window.Star1.activeSelf && window.Star2.activeSelf && !window.Star3.activeSelf);
		Assert.True(window.Plus5.activeSelf);
		// A two-star clear pays 5 coins and records the two-star bonus bit.
		Assert.Equal(5, Coins);
		Assert.NotEqual(0, SavedState(0) & BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS);

		// Retry: the stage again from its start, with all its moves.
		TapThroughPopup("StageClearWindow.RetryButton");
		Assert.DoesNotContain(Clear, SceneManager.Loaded);
		Assert.Equal(SceneNames.GameMainScene, DataManager.Instance.CurSceneName);
		host.Wait(3);
		Assert.Equal("7", Moves);

		// Three stars after the two-star bonus: the rest, 5.
		ClearStage1(3);
		Assert.True(Object.FindObjectOfType<StageClearWindow>().Plus5.activeSelf);
		Assert.Equal(10, Coins);
		Assert.NotEqual(0, SavedState(0) & BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS);

		// Both paid: nothing more for either grade.
		foreach (int stars in new[] { 3, 2 })
		{
			TapThroughPopup("StageClearWindow.RetryButton");
			host.Wait(3);
			ClearStage1(stars);
			window = Object.FindObjectOfType<StageClearWindow>();
			Assert.False(window.Plus5.activeSelf || window.Plus10.activeSelf);
			Assert.Equal(10, Coins);
		}
	}

	[Fact]
	public void ClearWindowNextStartsTheNextStageAndShareSendsTheCapture()
	{
		PrepareSave(1);
		Launch();
		EnterStage();
		// A one-star clear pays no coins.
		ClearStage1(1);
		Assert.Equal(0, Coins);

		// Share writes capture.png into the save folder and hands its path and a text ending with
		// the hashtag to SocialConnector. The path's slashes are made native before the paths are
		// compared.
		host.Tap("StageClearWindow.ShareButton");
		host.Wait(0.5f);
		Assert.True(File.Exists(Path.Combine(SaveDir, "capture.png")));
		Assert.Equal(1, SocialConnector.SocialConnector.ShareCount);
		Assert.EndsWith(Const.TWEET_HASHTAG, SocialConnector.SocialConnector.LastText);
		Assert.Equal(Path.Combine(SaveDir, "capture.png"), SocialConnector.SocialConnector.LastImagePath.Replace('/', Path.DirectorySeparatorChar));

		TapThroughPopup("StageClearWindow.NextStageButton");
		Assert.DoesNotContain(Clear, SceneManager.Loaded);
		// Next selects stage index 1 and moves the map's path index on to 2.
		Assert.Equal(1, DataManager.Instance.GetSelectedStageId());
		Assert.Equal(2, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
		host.Wait(3);
		ClosePopup();
		Assert.True(Shows("Stage 2"));
		// Level 001 gives 9 moves.
		Assert.Equal("9", Moves);
		// Level 001: two puddles ahead, four rolls.
		Roll("downright", "downright", "downright", "downright");
		Until(() => SceneManager.Loaded.Contains(Clear), 3, "stage 2 cleared");
	}

	[Fact]
	public void VideoForCoinsPaysOncePerStage()
	{
		PrepareSave(1);
		Launch();
		EnterStage();
		ClearStage1(1);
		var window = Object.FindObjectOfType<StageClearWindow>();
		Assert.True(window.VideoToCoinButton.activeSelf);

		// A skipped ad pays nothing and leaves the offer.
		Advertisement.StandInNextResult = ShowResult.Skipped;
		host.Tap("StageClearWindow.VideoToCoinButton");
		host.Wait(1);
		Assert.Equal(0, Coins);
		Assert.True(window.VideoToCoinButton.activeSelf);

		Advertisement.StandInNextResult = ShowResult.Finished;
		host.Tap("StageClearWindow.VideoToCoinButton");
		host.Wait(1.5f);
		// Both taps showed the rewarded video; only the finished one paid 10 coins, hid the offer
		// and recorded the video bit.
		Assert.Equal(new[] { "ad shown: rewardedVideo", "ad shown: rewardedVideo" }, Advertisement.StandInLog);
		Assert.Equal(10, Coins);
		Assert.False(window.VideoToCoinButton.activeSelf);
		Assert.NotEqual(0, SavedState(0) & BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS);

		// The same stage again: no more offer, in the clear window or the game-over window.
		TapThroughPopup("StageClearWindow.RetryButton");
		host.Wait(3);
		ClearStage1(1);
		Assert.False(Object.FindObjectOfType<StageClearWindow>().VideoToCoinButton.activeSelf);
		TapThroughPopup("StageClearWindow.RetryButton");
		host.Wait(3);
		LoseStage1();
		Assert.False(Object.FindObjectOfType<GameOverWindow>().VideoToCoinButton.activeSelf);
	}

	[Fact]
	public void FirstClearOfStage3GivesTheMapItsInputBack()
	{
		// Stages 1 and 2 are cleared; one downright swipe on the map reaches stage index 2.
		PrepareSave(2);
		Launch();
		host.Swipe("downright");
		host.Wait(1);
		EnterStage();
		Assert.Equal(2, DataManager.Instance.GetSelectedStageId());
		// Level 002: a puddle two rolls ahead, another two rolls down from it.
		Roll("downright", "downright", "downleft", "downleft");
		Until(() => SceneManager.Loaded.Contains(Clear), 3, "clear window");
		Until(() => Object.FindObjectOfType<StageClearWindow>().ShareButton.activeSelf, 15, "clear window's buttons");
		TapThroughPopup("StageClearWindow.StageSelectButton");
		Until(() => GUIManager.Instance.GoStageButton.activeSelf, 8, "map");
		host.Wait(3);
		host.Swipe("downright");
		host.Wait(1);
		// After this first clear, a swipe moves the path index on to 4, which shows that the map
		// took the swipe.
		Assert.Equal(4, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
	}

	[Fact]
	public void RateOpensTheStoreBeforeTheMonolith()
	{
		// Stages 1-9 cleared; stage 10, the last before the first monolith, is cleared for the first time.
		PrepareSave(9);
		Launch();
		// A downleft swipe reaches stage index 9, which is entered below.
		host.Swipe("downleft");
		host.Wait(1);
		EnterStage();
		Assert.Equal(9, DataManager.Instance.GetSelectedStageId());
		Roll("downright", "downleft", "downright", "downright", "upleft", "downleft");
		Until(() => SceneManager.Loaded.Contains(Clear), 3, "clear window");
		var window = Object.FindObjectOfType<StageClearWindow>();
		Until(() => window.RateButton.activeSelf, 15, "rate button");
		// This clear shows Rate in place of the next stage button.
		Assert.False(window.NextStageButton.activeSelf);

		host.Tap("StageClearWindow.RateButton");
		// Rate opens the Android app URL and saves KEY_RATE_DONE as true.
		Assert.Equal(Const.APP_URL_ANDROID, Application.OpenedURLs.Last());
		Assert.True(ES2.Load<bool>(PrefsDataManager.KEY_RATE_DONE));
	}

	[Fact]
	public void GameOverWindowShowsTheReasonFaceUpAndRetries()
	{
		PlayFirstStage();
		LoseStage1();
		var window = Object.FindObjectOfType<GameOverWindow>();
		// The localizer's key and the shown English text are both checked.
		Assert.Equal(LocalizeKeys.GameOverReasonNoMove, window.ReasonLabel.GetComponent<Localizer>().LabelKey);
		Assert.True(Shows("Out of moves"));
		Assert.True(Shows("Stage1"));
		// The cube turned face up, its footprint faded in, and the cube is gone.
		var footprint = Object.FindObjectsOfType<FillDeadFaceTile>().Single(t => t.gameObject.activeInHierarchy);
		Assert.Equal("DeadFace", footprint.name);
		Assert.DoesNotContain(Object.FindObjectsOfType<CubePlayer>(), p => p.name == "Player" && p.gameObject.activeInHierarchy);
		var rectangle = Rectangle;
		Assert.True(rectangle.StandInShown);

		TapThroughPopup("GameOverWindow.RetryButton");
		Assert.DoesNotContain(Over, SceneManager.Loaded);
		Assert.False(rectangle.StandInShown);
		Assert.Equal(SceneNames.GameMainScene, DataManager.Instance.CurSceneName);
		host.Wait(3);
		Assert.Equal("7", Moves);
		// The loss's footprint lies on the stage where the cube fell.
		var dead = Object.FindObjectsOfType<FillDeadFaceTile>().Single(t => t.gameObject.activeInHierarchy);
		// After the retry, the footprint lies one cell along x from the cube's restart position,
		// to three decimal places; LoseStage1's last roll was downright.
		Assert.Equal(LevelManager.Instance.cubePlayer.transform.localPosition.x + 1, dead.transform.localPosition.x, 3);
		Roll("downright");
		// A roll still costs one move after the retry.
		Assert.Equal("6", Moves);
	}

	[Fact]
	public void GameOverWindowSharesPaysTheVideoAndGoesBackToTheMap()
	{
		PlayFirstStage();
		LoseStage1();
		host.Tap("GameOverWindow.ShareButton");
		host.Wait(0.5f);
		Assert.True(File.Exists(Path.Combine(SaveDir, "capture.png")));
		Assert.Equal(1, SocialConnector.SocialConnector.ShareCount);
		// The game-over share passes the Android app URL.
		Assert.Equal(Const.APP_URL_ANDROID, SocialConnector.SocialConnector.LastUrl);

		host.Tap("GameOverWindow.VideoToCoinButton");
		host.Wait(1.5f);
		// This tap pays 10 coins and records the video bit on stage 1.
		Assert.Equal(10, Coins);
		Assert.NotEqual(0, SavedState(0) & BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS);

		TapThroughPopup("GameOverWindow.StageSelectButton");
		Assert.DoesNotContain(Over, SceneManager.Loaded);
		Assert.Equal(SceneNames.StageSelectScene, DataManager.Instance.CurSceneName);
		Until(() => GUIManager.Instance.GoStageButton.activeSelf, 8, "map");
		Assert.False(GUIManager.Instance.GameHeader.activeSelf);
	}

	[Fact]
	public void PauseWindowAsksBeforeRetryOrLeavingAndCloses()
	{
		PlayFirstStage();
		// Pause trace: one roll leaves 6, and No on the retry question closes only the question.
		Assert.False(GUIManager.Instance.WhistleButton.gameObject.activeSelf); // stage 4 not cleared yet
		Roll("downright");
		Assert.Equal("6", Moves);

		host.Tap("GUIManager.PauseButton");
		host.Wait(0.5f);
		Assert.Contains(Pause, SceneManager.Loaded);
		host.Tap("PauseWindow.RetryButton");
		host.Wait(0.5f);
		Assert.True(Shows("Retry Stage 1?"));
		host.Tap("PauseWindow.NoButton");
		host.Wait(1);
		Assert.False(Shows("Retry Stage 1?"));
		Assert.True(Object.FindObjectOfType<PauseWindow>().CloseButton.activeSelf);
		// Closing the window gives touch back: the next roll takes 6 to 5.
		host.Tap("PauseWindow.CloseButton");
		host.Wait(0.5f);
		Assert.DoesNotContain(Pause, SceneManager.Loaded);
		Roll("upleft");
		Assert.Equal("5", Moves);

		host.Tap("GUIManager.PauseButton");
		host.Wait(0.5f);
		host.Tap("PauseWindow.RetryButton");
		host.Wait(0.5f);
		// Yes restarts the stage with all 7 moves.
		host.Tap("PauseWindow.YesButton");
		host.Wait(3);
		Assert.DoesNotContain(Pause, SceneManager.Loaded);
		Assert.Equal("7", Moves);

		host.Tap("GUIManager.PauseButton");
		host.Wait(0.5f);
		// Back to the map asks first; Yes unloads the pause window and shows the map.
		host.Tap("PauseWindow.BackToStageSelectButton");
		host.Wait(0.5f);
		Assert.True(Shows("Back to the map?"));
		host.Tap("PauseWindow.YesButton");
		host.Wait(1);
		Assert.DoesNotContain(Pause, SceneManager.Loaded);
		Assert.Equal(SceneNames.StageSelectScene, DataManager.Instance.CurSceneName);
		Until(() => GUIManager.Instance.GoStageButton.activeSelf, 8, "map");
	}

	[Fact]
	public void EnergyBarWindowNoClosesAndYesEatsABarForThirtyMoves()
	{
		// One energy bar is saved and no stage is cleared; the swipe reaches stage 1.
		PrepareSave(0, energyBars: 1);
		Launch();
		host.Swipe("downright");
		host.Wait(1);
		EnterStage();
		host.Wait(1);
		Assert.True(GUIManager.Instance.EnegyBarButton.gameObject.activeSelf);

		host.Tap("GUIManager.EnegyBarButton");
		Until(() => SceneManager.Loaded.Contains(Energy), 2, "energy bar window");
		host.Wait(0.5f);
		Assert.True(Shows(" x 1"));
		host.Tap("UseEnergyBarWindow.NoButton");
		host.Tap("UseEnergyBarWindow.YesButton"); // while the window slides away: no bar eaten
		host.Wait(1);
		Assert.DoesNotContain(Energy, SceneManager.Loaded);
		// The saved bar count is still 1 and moves are still 7.
		Assert.Equal(1, ES2.Load<int>(PrefsDataManager.KEY_NUM_ENERGYBAR));
		Assert.Equal("7", Moves);

		host.Tap("GUIManager.EnegyBarButton");
		Until(() => SceneManager.Loaded.Contains(Energy), 2, "energy bar window");
		host.Wait(0.5f);
		host.Tap("UseEnergyBarWindow.YesButton");
		Until(() => !SceneManager.Loaded.Contains(Energy), 4, "window closed");
		host.Wait(1);
		Assert.Equal(0, ES2.Load<int>(PrefsDataManager.KEY_NUM_ENERGYBAR));
		// Yes eats the bar and adds 30 moves: 7 + 30 = 37.
		Assert.Equal("37", Moves);
		// The last bar is gone, and so is the button; touch reaches the game again.
		Assert.False(GUIManager.Instance.EnegyBarButton.gameObject.activeSelf);
		Roll("downright");
		// A roll then takes one move, leaving 36.
		Assert.Equal("36", Moves);
	}

	[Fact]
	public void StageConfirmNoGivesTheMapBackItsInput()
	{
		Launch();
		host.Swipe("downright");
		host.Wait(1);
		// GoStage on stage 1 opens the confirm window.
		host.Tap("GUIManager.GoStageButton");
		Until(() => SceneManager.Loaded.Contains(Confirm), 3, "confirm window");
		host.Wait(1);
		Assert.True(Shows("Stage 1"));
		host.Tap("StageConfirmWindow.NoButton");
		host.Wait(1);
		Assert.DoesNotContain(Confirm, SceneManager.Loaded);
		Assert.Equal(SceneNames.StageSelectScene, DataManager.Instance.CurSceneName);
		Assert.True(GUIManager.Instance.GoStageButton.activeSelf);
		host.Swipe("downright");
		host.Wait(1);
		// A swipe after No moves the path index to 2, so the map takes input again.
		Assert.Equal(2, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
	}

	[Fact]
	public void WhistleTurnsTheFaceFrontOncePerStage()
	{
		// Stages 1-4 cleared: the whistle is there on stage 4 (level 003).
		PrepareSave(4);
		Launch();
		EnterStage();
		host.Wait(1);
		var whistle = GUIManager.Instance.WhistleButton;
		Assert.True(whistle.gameObject.activeSelf);
		// One whistle use is shown, and the button is interactable.
		Assert.Equal("1", whistle.WhistleCountLabel.text);
		Assert.True(whistle.interactable);

		// A downleft roll turns the face away; the whistle turns it to the front and leaves the
		// button not interactable.
		Roll("downleft");
		Assert.False(LevelManager.Instance.CheckIsFaceFront());
		host.Tap("GUIManager.WhistleButton");
		host.Wait(1.5f);
		Assert.True(LevelManager.Instance.CheckIsFaceFront());
		Assert.False(whistle.interactable);
		Roll("upright");
		Assert.Equal("6", Moves);

		// After turning away again, a second tap leaves the face away.
		Roll("downright");
		Assert.False(LevelManager.Instance.CheckIsFaceFront());
		host.Tap("GUIManager.WhistleButton");
		host.Wait(1.5f);
		Assert.False(LevelManager.Instance.CheckIsFaceFront());
	}
}
