using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh world with its own save folder, as the start program does.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected Host host;

	protected Host Start(string scene = "100_BootScene", string dataPath = null)
	{
		host = new Host(scene, dataPath, SaveDir);
		return host;
	}

	/// <summary>
	/// Boots as a new process would (the clear's one-shot flags and the sound switches, statics, at their start) and
	/// runs until the main scene has made the stage-select map and its intro is over.
	/// </summary>
	protected Host Boot(string dataPath = null)
	{
		StageDataManager.IsNeedIndicatorAnimation = StageDataManager.IsClearLockedStage = StageDataManager.IsRenewHighScore = false;
		AudioPlayer.SetBgmEnable(true);
		AudioPlayer.SetSeEnable(true);
		Start(dataPath: dataPath);
		Assert.True(Engine.RunUntil(() => SceneManager.Loaded.Contains("400_GameMainScene") && AppDataLoader.Instance.IsDataLoaded(), 10), "boot");
		host.Wait(6);
		return host;
	}

	/// <summary>Boots, closes the first-play talk, rolls onto stage 1 on the map and starts it with Yes.</summary>
	protected Host PlayFirstStage(string dataPath = null)
	{
		Boot(dataPath);
		ClosePopup();
		host.Wait(1);
		host.Swipe("downright");
		host.Wait(1);
		EnterStage();
		return host;
	}

	/// <summary>A copy of src/Resources in the save folder, for a test that changes the data.</summary>
	protected string CopyData()
	{
		string src = "../../../../src/Resources", data = Path.Combine(SaveDir, "data");
		foreach (var file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(data, "Resources", Path.GetRelativePath(src, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to, true);
		}
		return data;
	}

	/// <summary>Taps the word popup until it has closed.</summary>
	protected void ClosePopup()
	{
		for (int i = 0; i < 15 && GUIManager.Instance.WordPopup.gameObject.activeInHierarchy; i++) { host.Tap("GUIManager.WordPopup"); host.Wait(0.3f); }
	}

	protected void Roll(params string[] swipes)
	{
		foreach (var s in swipes) { host.Swipe(s); host.Wait(0.8f); }
	}

	/// <summary>From the map: the go button, the confirm window's Yes, and the stage's opening talk closed.</summary>
	protected void EnterStage()
	{
		host.Tap("GUIManager.GoStageButton");
		Assert.True(Engine.RunUntil(() => SceneManager.Loaded.Contains(SceneNames.StageConfirmWindow), 3), "confirm window");
		host.Wait(1);
		host.Tap("StageConfirmWindow.YesButton");
		host.Wait(4);
		ClosePopup();
		host.Wait(0.5f);
	}

	protected bool Shows(string text) { return host.Texts().Any(t => t.Contains(text)); }

	public void Dispose()
	{
		Assert.Empty(Debug.Exceptions);
		Debug.Exceptions.Clear();
		if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
	}
}
