/*
 * Drives the level, map and prefs tool scenes with the same `host` taps and typed values a user
 * would make. It then checks the labels they show and the JSON files they write into a copied data
 * folder. The level and map tests then start the game on that same folder, so each tool's output
 * and the game's reader are checked together. The two level tests build their content with
 * MakeLevel. The last test captures Debug.Output to check the exact log of a load, save and load
 * run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ToolTests : GameTest
{
	/// <summary>
	/// Relative to the working directory; the map round-trip test compares the saved map against
	/// the copy under this source tree.
	/// </summary>
	const string Src = "../../../../src";

	/// <summary>
	/// Starts the scene on the given data folder (null in the tests that need none), then waits 0.1
	/// s before the test's first tap.
	/// </summary>
	void StartTool(string scene, string data)
	{
		Start(scene, data);
		host.Wait(0.1f);
	}


	/// <summary>A 3 x 1 row: the player, then two SmartPurple puddles; one SmartPurple face to stamp; limit 021.</summary>
	void MakeLevel()
	{
		host.Type("LevelDesignTool.inputCellWidth", "3");
		host.Type("LevelDesignTool.inputCellHeight", "1");
		host.Tap("LevelDesignTool.MakeCellButton");
		// Floor toggle 2 with SmartPurple is the value that taps on cells 1 and 2 write. Floor
		// toggle 0 with FloorBase is switched on before the player toggle, so cell 0 gets the
		// player on that floor.
		host.Tap("LevelDesignTool.ListFloorToggles.2");
		host.Type("LevelDesignTool.ColorDropDown", "SmartPurple");
		host.Tap("LevelDesignTool.listCellButtons.1");
		host.Tap("LevelDesignTool.listCellButtons.2");
		host.Tap("LevelDesignTool.ListFloorToggles.0");
		host.Type("LevelDesignTool.ColorDropDown", "FloorBase");
		host.Tap("LevelDesignTool.PlayerToggle");
		host.Tap("LevelDesignTool.listCellButtons.0");
		// The mission minus and one move-limit step leave the count of 1 and the limit of 21 that
		// the saved JSON is checked against.
		host.Tap("LevelDesignTool.listMissionCells.0.MinusButton");
		host.Tap("LevelDesignTool.MoveLimit.Increase1");
	}

	/// <summary>
	/// Reads the UI Text on the object that host.Find locates by its class.field path.
	/// </summary>
	string Label(string classDotField) { return host.Find(classDotField).GetComponent<UnityEngine.UI.Text>().text; }

	[Fact]
	public void LevelEditorSavesALevelThatLoadsBackAndTheGamePlays()
	{
		string data = CopyData();
		StartTool("000_LevelDesignTool", data);
		MakeLevel();
		// File index 0 is what makes the save go to Levels/000.json, the file read below.
		host.Tap("LevelDesignTool.FileIndex0");
		host.Tap("LevelDesignTool.SaveButton");
		// The whole list of visible texts is kept so that the later load can be compared with it
		// as one value.
		var made = host.Texts();
		Assert.Contains("11, 1011, SmartPurple", made);
		Assert.Contains("1/6", made);
		// The file is compared as one string, so the writer's key order and spacing are part of
		// what is checked: one row of three cells with the player cell first, then the mission and
		// limit set in MakeLevel.
		Assert.Equal("{\"field\":[[268435714,779,779]],\"missions\":[{\"color\":11,\"count\":1}],\"limit\":21}",
			File.ReadAllText(Path.Combine(data, "Resources/Levels/000.json")));

		// Deleting the cells and then loading must restore every visible text exactly, so load
		// rebuilds the same grid that the save wrote.
		host.Tap("LevelDesignTool.DeleteCellButton");
		Assert.DoesNotContain("Puddle", host.Texts());
		host.Tap("LevelDesignTool.LoadButton");
		Assert.Equal(made, host.Texts());
		// The saved file number is kept on quit for the next start.
		Application.Quit();
		// Starting the tool again on the same data folder must show 000 in the file label.
		StartTool("000_LevelDesignTool", data);
		Assert.Equal("000", Label("LevelDesignTool.FileIndexLabel"));

		// The game loads it as stage 1 and clears it on the first puddle.
		PlayFirstStage(data);
		// GetLevelData(0) gives the field rows at index 0 and a colour-to-count dictionary at
		// index 1. The casts fail the test if either type changes.
		var level = JsonFileLoader.Instance.GetLevelData(0);
		Assert.Equal(new[] { new[] { 268435714, 779, 779 } }, (int[][])level[0]);
		Assert.Equal(new Dictionary<int, int> { { 11, 1 } }, (Dictionary<int, int>)level[1]);
		Assert.Equal("21", GUIManager.Instance.MoveCounter.CounterLabel.text);
		// This one swipe is the only move the test makes; RunUntil polls for up to 10 s for the
		// clear window scene.
		host.Swipe("downright");
		Assert.True(Engine.RunUntil(() => SceneManager.Loaded.Contains(SceneNames.GameClearWindow), 10), "stage clear");
	}

	[Fact]
	public void LevelEditorModesAndGridResize()
	{
		StartTool("000_LevelDesignTool", CopyData());
		MakeLevel();
		// Writing the player elsewhere moves it: one player only.
		host.Tap("LevelDesignTool.listCellButtons.2");
		// An exact count of "Player" texts shows that cell 0 no longer holds it.
		Assert.Equal(1, host.Texts().Count(t => t == "Player"));
		Assert.Equal("Player", Label("LevelDesignTool.listCellButtons.2.OptionLabel"));
		// Search copies a cell into the edit value and its toggles; zero clears a cell.
		host.Tap("LevelDesignTool.EditMode.SearchToggle");
		host.Tap("LevelDesignTool.listCellButtons.1");
		// 779 is the value MakeLevel wrote to the puddle cells, the same number the saved JSON
		// holds for them.
		Assert.Equal("779", Label("LevelDesignTool.valueLabel"));
		Assert.True(host.Find("LevelDesignTool.ListFloorToggles.2").GetComponent<UnityEngine.UI.Toggle>().isOn);
		host.Tap("LevelDesignTool.EditMode.SetZeroToggle");
		host.Tap("LevelDesignTool.listCellButtons.1");
		// Cell 2 became the player above, so cell 1 was the last puddle. Zeroing it leaves no
		// Puddle text and no mission line.
		Assert.DoesNotContain("Puddle", host.Texts());
		Assert.DoesNotContain("11, 1011, SmartPurple", host.Texts());
		// Growing on the left and top shifts the cells; shrinking on the left drops the first column.
		host.Tap("LevelDesignTool.AddLeftButton");
		// Fill mode 3 is picked after the left column is added and before the top row. Cell 0,
		// from that top row, therefore shows 1, and the left column added earlier is removed
		// again.
		host.Tap("LevelDesignTool.CellFillMode.TypeToggle3");
		host.Tap("LevelDesignTool.AddTopButton");
		host.Tap("LevelDesignTool.RemoveLeftButton");
		Assert.Equal("3", host.Find("LevelDesignTool.inputCellWidth").GetComponent<UnityEngine.UI.InputField>().text);
		Assert.Equal("2", host.Find("LevelDesignTool.inputCellHeight").GetComponent<UnityEngine.UI.InputField>().text);
		Assert.Equal(6, host.Find("LevelDesignTool.CellButtonHolder").transform.childCount);
		Assert.Equal("Player", Label("LevelDesignTool.listCellButtons.5.OptionLabel"));
		Assert.Equal("0", Label("LevelDesignTool.listCellButtons.4.BinaryLabel"));
		Assert.Equal("1", Label("LevelDesignTool.listCellButtons.0.BinaryLabel"));
	}

	[Fact]
	public void MapEditorLoadsAndSavesTheMapAndAPaintedMapLoadsInTheGame()
	{
		string data = CopyData(), map = Path.Combine(data, "Resources/StageSelect/StageSelect.json");
		StartTool("001_StageSelectDesignTool", data);
		// Loading and then saving the shipped map unchanged must give text equal to the source
		// copy; cell 19's path id is one spot check of the load.
		host.Tap("StageSelectDesignTool.LoadButton");
		Assert.Equal("10", Label("StageSelectDesignTool.listStageSelectButtons.19.PathIdLabel"));
		host.Tap("StageSelectDesignTool.SaveButton");
		Assert.Equal(File.ReadAllText(Src + "/Resources/StageSelect/StageSelect.json"), File.ReadAllText(map));

		// A new map: start, 50 stages in a row (monoliths on stages 10, 20, 30, 40), a monolith goal.
		host.Type("StageSelectDesignTool.inputCellWidth", "52");
		host.Type("StageSelectDesignTool.inputCellHeight", "1");
		host.Tap("StageSelectDesignTool.MakeButton");
		host.Tap("StageSelectDesignTool.Kinds.Start0");
		host.Tap("StageSelectDesignTool.listStageSelectButtons.0");
		host.Tap("StageSelectDesignTool.Kinds.Stage0");
		// Cells 1 to 50 are the stage cells. The monolith toggle is on only while cells 11, 21, 31
		// and 41 are tapped (i % 10 == 1 with i > 1), and is switched off again after each.
		for (int i = 1; i <= 50; i++)
		{
			bool monolith = i % 10 == 1 && i > 1;
			if (monolith) host.Tap("StageSelectDesignTool.MonolithTogggle");
			host.Tap("StageSelectDesignTool.listStageSelectButtons." + i);
			if (monolith) host.Tap("StageSelectDesignTool.MonolithTogggle");
		}
		host.Tap("StageSelectDesignTool.Kinds.Goal0");
		host.Tap("StageSelectDesignTool.MonolithTogggle");
		host.Tap("StageSelectDesignTool.listStageSelectButtons.51");
		host.Tap("StageSelectDesignTool.SaveButton");
		// Only stage cells are counted, so the start and goal are not part of the 50.
		Assert.True(Shows("Total Stage Num : 50"));
		// With the start at path id 0 and 50 stages after it, the goal at cell 51 gets path id 51.
		Assert.Equal("51", Label("StageSelectDesignTool.listStageSelectButtons.51.PathIdLabel"));
		// Path entries are [x,y] pairs in path order, beginning at the start cell (0,0).
		Assert.Contains("\"path\":[[0,0],[1,0],[2,0],", File.ReadAllText(map));

		// Boot starts the game on the same folder. The field limits come from the saved 52 x 1
		// size, and bits 16 to 23 of cell (50,0) hold 49.
		Boot(data);
		Assert.Equal(52, StageSelectCellManager.FieldLimitX);
		Assert.Equal(1, StageSelectCellManager.FieldLimitY);
		Assert.Equal(49, StageSelectCellManager.GetFiledCell(50, 0) >> 16 & 0xFF);
		// A MonolithObject sits at local x 11, the column of cell 11.
		Assert.Equal(11f, Object.FindObjectOfType<MonolithObject>().transform.localPosition.x);
	}

	[Fact]
	public void MapEditorKeepsOneStartAndNumbersThePathFromIt()
	{
		string data = CopyData(), map = Path.Combine(data, "Resources/StageSelect/StageSelect.json");
		StartTool("001_StageSelectDesignTool", data);
		// Placing the start twice moves it, so cell 0 goes back to 0 and cell 2 holds the start
		// value 4097.
		host.Tap("StageSelectDesignTool.Kinds.Start0");
		host.Tap("StageSelectDesignTool.listStageSelectButtons.0");
		host.Tap("StageSelectDesignTool.listStageSelectButtons.2");
		Assert.Equal("0", Label("StageSelectDesignTool.listStageSelectButtons.0.BinaryLabel"));
		Assert.Equal("4097", Label("StageSelectDesignTool.listStageSelectButtons.2.BinaryLabel"));
		host.Tap("StageSelectDesignTool.Kinds.Stage0");
		host.Tap("StageSelectDesignTool.listStageSelectButtons.12");
		host.Tap("StageSelectDesignTool.listStageSelectButtons.13");
		// Path ids count from the start at 0, then 1 and 2 for the stage cells in the order they
		// were tapped.
		Assert.True(Shows("Total Stage Num : 2"));
		Assert.Equal("0", Label("StageSelectDesignTool.listStageSelectButtons.2.PathIdLabel"));
		Assert.Equal("1", Label("StageSelectDesignTool.listStageSelectButtons.12.PathIdLabel"));
		Assert.Equal("2", Label("StageSelectDesignTool.listStageSelectButtons.13.PathIdLabel"));
		// 1 << 16 | 4100 is 65536 + 4100 = 69636.
		Assert.Equal((1 << 16 | 4100).ToString(), Label("StageSelectDesignTool.listStageSelectButtons.13.BinaryLabel"));
		// Growing on the left and top shifts the cells; clearing the path empties them. A save with
		// no click since writes the path where the cells are now.
		host.Tap("StageSelectDesignTool.AddLeftButton");
		host.Tap("StageSelectDesignTool.AddTopButton");
		host.Tap("StageSelectDesignTool.RemoveRightButton");
		Assert.Equal(60, host.Find("StageSelectDesignTool.StageSelectButtonHolder").transform.childCount);
		// With the width back at 10, index 13 is now (3,1), where the start moved, so it shows the
		// start's 4097.
		Assert.Equal("4097", Label("StageSelectDesignTool.listStageSelectButtons.13.BinaryLabel"));
		host.Tap("StageSelectDesignTool.SaveButton");
		// (2,0), (2,1) and (3,1) shifted to (3,1), (3,2) and (4,2), in path order.
		Assert.Contains("\"path\":[[3,1],[3,2],[4,2]]", File.ReadAllText(map));
		host.Tap("StageSelectDesignTool.ClearPathButton");
		Assert.Equal("0", Label("StageSelectDesignTool.listStageSelectButtons.13.BinaryLabel"));
		host.Tap("StageSelectDesignTool.SaveButton");
		// After the clear, the saved path is an empty array.
		Assert.Contains("\"path\":[]", File.ReadAllText(map));
	}

	[Fact]
	public void PrefsToolWritesProgressThatTheMapShows()
	{
		StartTool("920_PlayerPrefsTool", null);
		// One tens step and two ones steps give 12, shown as the digits 1 and 2.
		host.Tap("PlayerPrefsTool.steppers.Increase10");
		host.Tap("PlayerPrefsTool.steppers.Increase1");
		host.Tap("PlayerPrefsTool.steppers.Increase1");
		Assert.Equal("1", Label("PlayerPrefsTool.steppers.Keta10Label"));
		Assert.Equal("2", Label("PlayerPrefsTool.steppers.Keta1Label"));
		host.Tap("PlayerPrefsTool.SaveButton");
		Assert.True(Engine.QuitRequested);

		// Boot with no data folder reads the prefs the tool saved: the cleared stage id is 12, and
		// the map shows the texts 190 and 13.
		Boot();
		ClosePopup();
		host.Wait(2);
		Assert.Equal(12, StageDataManager.GetClearedStageId());
		Assert.Contains("190", host.Texts());
		Assert.Contains("13", host.Texts());
	}

	[Fact]
	public void EasySaveTestSceneSavesAndLoadsTheThreeDimensionalArray()
	{
		StartTool("TestScene", null);
		// Debug.Output is swapped for a StringWriter and restored in finally, so a failing tap
		// still gives the old output back to the tests that follow.
		var log = new StringWriter();
		var output = Debug.Output;
		Debug.Output = log;
		try
		{
			host.Tap("TestScene.LoadButton");
			host.Tap("TestScene.SaveButton");
			host.Tap("TestScene.LoadButton");
		}
		finally { Debug.Output = output; }
		// Lines are trimmed and blank ones dropped, so only the logged messages are compared, in
		// order.
		var lines = log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
		// Load, save, load must log exactly these seven lines, ending with the list's two values
		// and the array's dimensions 50 by 2 by 4.
		Assert.Equal(new[] { "リストないよ", "リストあるよ", "loadList = 80", "loadList = 30", "GetLength 0 = 50", "GetLength 1 = 2", "GetLength 2 = 4" }, lines);
	}
}
