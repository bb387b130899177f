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

	/// <summary>Boots and runs until the main scene has made the stage-select map and its intro is over.</summary>
	protected Host Boot()
	{
		Start();
		Assert.True(Engine.RunUntil(() => SceneManager.Loaded.Contains("400_GameMainScene") && AppDataLoader.Instance.IsDataLoaded(), 10), "boot");
		host.Wait(6);
		return host;
	}

	protected bool Shows(string text) { return host.Texts().Any(t => t.Contains(text)); }

	public void Dispose()
	{
		Assert.Empty(Debug.Exceptions);
		Debug.Exceptions.Clear();
		if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
	}
}
