/*
 * Checks start-up through the shared GameTest helpers. A first boot loads every level file, picks
 * English and shows the first-play greeting over the stage-select map. A second boot on the same
 * save skips that greeting. A deleted level file stops the boot before the main scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootLoadsLevelsLanguageAndShowsTheMap()
	{
		Boot();
		// Entry 0 of each stage's level data must exist, so each of the Const.NUM_STAGES files was
		// read.
		for (int i = 0; i < Const.NUM_STAGES; i++)
			Assert.NotNull(JsonFileLoader.Instance.GetLevelData(i)[0]);
		Assert.Equal(Const.LANG_ENGLISH, DataManager.Instance.SelectedLanguage);
		Assert.Equal("Huh? Where am I?", Localizer.GetLocalizedString(LocalizeKeys.WordFillGreeting0));
		Assert.True(Shows("Huh? Where am I?"));
		Assert.NotNull(Object.FindObjectOfType<StageSelectTileObject>());
		Assert.NotNull(Object.FindObjectOfType<CubePlayer>());
	}

	[Fact]
	public void SecondLaunchKeepsSaveAndSkipsFirstPlayPopup()
	{
		Boot();
		// The first boot already leaves IsFirstPlay false even though it showed the greeting, so
		// the second boot reads the flag from the save.
		Assert.False(DataManager.Instance.IsFirstPlay);
		Boot();
		Assert.False(DataManager.Instance.IsFirstPlay);
		Assert.False(Shows("Huh? Where am I?"));
		Assert.True(GUIManager.Instance.GoStageButton.activeInHierarchy);
	}

	[Fact]
	public void MissingLevelFileStopsTheBoot()
	{
		string data = CopyData();
		File.Delete(Path.Combine(data, "Resources", "Levels", "017.json"));
		// Start is used rather than Boot, because Boot asserts that the main scene loads, which
		// this broken data must prevent.
		Start(dataPath: data);
		host.Wait(3);
		Assert.True(Engine.QuitRequested);
		Assert.False(AppDataLoader.Instance.IsDataLoaded());
		Assert.DoesNotContain("400_GameMainScene", SceneManager.Loaded);
	}
}
