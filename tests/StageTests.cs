using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
	// Cells in the layout of BitFlags: colour byte, floor byte (1 normal, 2 sticky, 3 puddle, ...), layers above.
	const int Start_ = 1 << 28, Floor = 0x102, Rock = 1 << 24;
	static int Puddle(int colour) { return 0x300 | colour; }
	static int Sticky(int colour) { return 0x200 | colour; }

	/// <summary>A copy of the data folder whose stage 0 is the given one-row level.</summary>
	string Level(int[] row, string missions, int limit)
	{
		string src = "../../../../src/Resources", data = Path.Combine(SaveDir, "data");
		foreach (var file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(data, "Resources", Path.GetRelativePath(src, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to, true);
		}
		File.WriteAllText(Path.Combine(data, "Resources", "Levels", "000.json"),
			"{\"field\":[[" + string.Join(",", row) + "]],\"missions\":[" + missions + "],\"limit\":" + limit + "}");
		return data;
	}

	/// <summary>Boots, closes the first-play talk, rolls onto stage 1 on the map and starts it with Yes.</summary>
	Host PlayFirstStage(string data = null)
	{
		Start(dataPath: data);
		Assert.True(Engine.RunUntil(() => SceneManager.Loaded.Contains("400_GameMainScene") && AppDataLoader.Instance.IsDataLoaded(), 10), "boot");
		host.Wait(6);
		ClosePopup();
		host.Wait(1);
		host.Swipe("downright");
		host.Wait(1);
		host.Tap("GUIManager.GoStageButton");
		host.Wait(1.5f);
		host.Tap("StageConfirmWindow.YesButton");
		host.Wait(4);
		ClosePopup();
		host.Wait(0.5f);
		return host;
	}

	void ClosePopup()
	{
		for (int i = 0; i < 10 && GUIManager.Instance.WordPopup.gameObject.activeInHierarchy; i++) host.Tap("GUIManager.WordPopup");
	}

	void Roll(params string[] swipes)
	{
		foreach (var s in swipes) { host.Swipe(s); host.Wait(0.8f); }
	}

	static string Moves { get { return GUIManager.Instance.MoveCounter.CounterLabel.text; } }

	[Fact]
	public void PushedRockMovesOneCell()
	{
		PlayFirstStage(Level(new[] { Start_ | Floor, Floor, Rock | Floor, Floor, Puddle(7) }, "{\"color\":7,\"count\":1}", 9));
		var rock = Object.FindObjectsOfType<MovableCubeObject>().Single(c => c.gameObject.activeInHierarchy);
		float x = rock.transform.localPosition.x;
		Roll("downright", "downright");
		Assert.Equal(3, rock.cx);
		Assert.Equal(x + 1, rock.transform.localPosition.x, 3);
		Assert.Equal("7", Moves);
	}
}
