/*
 * Plays stages end to end. Most tests write a one-row level over stage 0 in a copied data folder
 * and enter it through PlayFirstStage. They roll the cube with swipes and check the move counter,
 * the mission chips, the grid cells, the cube's state and which result window loads. The first
 * tests instead walk the map, the ending talk and the real first stage. Results saved by
 * StageDataManager are read back after a clear or a loss.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
	// Cells in the layout of BitFlags: colour byte, floor byte (1 normal, 2 sticky, 3 puddle, ...), layers above.
	const int Start_ = 1 << 28, Floor = 0x102, Rock = 1 << 24, Hole = 0xA02, Bottomless = 0xB02, Needle = 0xC02, Slip = 0x702, Poison = Floor | 2 << 16;
	/// <summary>
	/// A missions list with one entry, colour 7 once, which a single Puddle(7) stamp meets.
	/// </summary>
	const string Orange = "{\"color\":7,\"count\":1}";
	/// <summary>
	/// By the layout above, Puddle(7) is 0x307 (floor byte 3, colour 7), Sticky(6) is 0x206 and
	/// PuddleHole(4) is 0x404.
	/// </summary>
	static int Puddle(int colour) { return 0x300 | colour; }
	static int Sticky(int colour) { return 0x200 | colour; }
	static int PuddleHole(int colour) { return 0x400 | colour; }

	/// <summary>A copy of the data folder whose stage 0 is the given one-row level.</summary>
	string Level(int[] row, string missions, int limit)
	{
		string data = CopyData();
		// For example, the row {Start_ | Floor, Puddle(7)} with Orange and limit 5 is written as
		// {"field":[[268435714,775]],"missions":[{"color":7,"count":1}],"limit":5}. The row is row
		// 0, so its cells are read back as (x, 0).
		File.WriteAllText(Path.Combine(data, "Resources", "Levels", "000.json"),
			"{\"field\":[[" + string.Join(",", row) + "]],\"missions\":[" + missions + "],\"limit\":" + limit + "}");
		return data;
	}

	/// <summary>
	/// The counter counts down from the limit. The real first stage shows "7" on entry and "6"
	/// after one roll.
	/// </summary>
	static string Moves { get { return GUIManager.Instance.MoveCounter.CounterLabel.text; } }

	/// <summary>
	/// Chip i shows mission i as filled/needed, for example "1/2".
	/// </summary>
	static string Chip(int i) { return GUIManager.Instance.ListUIFillMissions[i].FilledCountLabel.text; }

	static PlayerStates CubeState { get { return LevelManager.Instance.cubePlayer.state; } }

	static bool Loaded(string scene) { return SceneManager.Loaded.Contains(scene); }

	[Fact]
	public void MapRollsAlongThePathPinShowsStageLockedStageRefusesMonolithSpeaks()
	{
		Boot();
		ClosePopup();
		host.Wait(1);
		// The test reads the stage under the cube from pin 1, whose label and lock sprite change
		// as the cube moves.
		var pin = GUIManager.Instance.StageIndicator.ListContents;
		host.Swipe("downright");
		host.Wait(1);
		Assert.Equal(1, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
		Assert.Equal("1", pin[1].StageLabel.text);
		Assert.Same(pin[1].UnLockSp, pin[1].LockIcon.sprite);
		host.Swipe("upright"); // off the path
		host.Wait(1);
		// The index is unchanged because a swipe off the path leaves the cube where it was.
		Assert.Equal(1, DataManager.Instance.GetCurrentStageSelectPathIndicesIndex());
		host.Swipe("downright");
		host.Wait(1);
		Assert.Equal("2", pin[1].StageLabel.text);
		Assert.Same(pin[1].LockSp, pin[1].LockIcon.sprite);
		// Stage 2 is still locked, so Go shows the refusal line instead of opening the confirm
		// window.
		host.Tap("GUIManager.GoStageButton");
		host.Wait(1.5f);
		Assert.True(Shows("I can't go there yet."));
		Assert.False(Loaded("210_StageConfirmWindow"));
		host.Wait(3);
		// Seven more down-right rolls and one down-left roll bring the selection to stage id 9,
		// and the next down-left roll is refused with the stone line.
		for (int i = 0; i < 7; i++) { host.Swipe("downright"); host.Wait(0.5f); }
		host.Swipe("downleft");
		host.Wait(0.5f);
		Assert.Equal(9, DataManager.Instance.GetSelectedStageId());
		host.Swipe("downleft"); // the monolith stands on stage 11's cell
		host.Wait(1);
		Assert.True(Shows("A huge stone is blocking the way."));
		Assert.Equal(9, DataManager.Instance.GetSelectedStageId());
	}

	[Fact]
	public void GoalAfterAllStagesTellsTheEndingOnceThenItsShortLine()
	{
		// The prefs tool's stepper is raised by 49 (four tens and nine ones) and saved before the
		// game boots on that save.
		Start("920_PlayerPrefsTool").Wait(0.1f);
		for (int i = 0; i < 4; i++) host.Tap("PlayerPrefsTool.steppers.Increase10");
		for (int i = 0; i < 9; i++) host.Tap("PlayerPrefsTool.steppers.Increase1");
		host.Tap("PlayerPrefsTool.SaveButton");
		Boot();
		ClosePopup();
		host.Wait(1);
		host.Swipe("downright");
		host.Wait(1);
		host.Tap("GUIManager.GoStageButton");
		host.Wait(1.5f);
		// The first Go at the goal shows the ending talk and saves KEY_SAW_ENDING. The second Go
		// shows only the WordFillAtFirstGoal line.
		Assert.True(Shows(Localizer.GetFirstEndingRespondStrings()[0]));
		ClosePopup();
		Assert.True(ES2.Load<bool>(PrefsDataManager.KEY_SAW_ENDING));
		host.Wait(3);
		host.Tap("GUIManager.GoStageButton");
		host.Wait(1.5f);
		Assert.True(Shows(Localizer.GetLocalizedString(LocalizeKeys.WordFillAtFirstGoal)));
		Assert.False(Shows(Localizer.GetFirstEndingRespondStrings()[0]));
	}

	[Fact]
	public void YesOnStageConfirmBuildsTheStageUnderTheCubeAndItLandsReady()
	{
		PlayFirstStage();
		Assert.False(Loaded("210_StageConfirmWindow"));
		// Inactive FloorObjects are left out of the count, and this stage has four active ones.
		Assert.Equal(4, Object.FindObjectsOfType<FloorObject>().Count(f => f.gameObject.activeInHierarchy));
		var cube = LevelManager.Instance.cubePlayer;
		// The cube must rest at local y 0.5, compared to three decimal places.
		Assert.Equal(0.5f, cube.transform.localPosition.y, 3);
		Assert.True(cube.CubeRotator.enabled);
		Assert.Equal(PlayerStates.IDLE, CubeState);
		Assert.Equal("7", Moves);
		Assert.Equal("0/1", Chip(0));
	}

	[Fact]
	public void SwipeRollsOneCellAndCountsAMove()
	{
		PlayFirstStage();
		Roll("downright");
		Assert.Equal(1, LevelManager.Instance.cubePlayer.cx);
		Assert.Equal("6", Moves);
		Roll("upright"); // no floor there: refused, not counted
		Assert.Equal("6", Moves);
	}

	[Fact]
	public void SlipperyFloorSlidesTheCubeAndItsCellOnTheGrid()
	{
		PlayFirstStage(Level(new[] { Start_ | Floor, Slip, Floor, Puddle(7) }, Orange, 5));
		// The row is start, slippery, floor, puddle with a limit of 5. One roll from x 0 crosses
		// the slippery cell and stops at x 2, and it is counted as a single move (5 to 4).
		Roll("downright");
		host.Wait(0.5f);
		Assert.Equal(2, LevelManager.Instance.cubePlayer.cx);
		// Start_ follows the cube on the grid, so after the slide only cell 2 has it set.
		Assert.Equal(new[] { 2 }, Enumerable.Range(0, 4).Where(x => (StageCellManager.GetCell(x, 0) & Start_) != 0));
		Assert.Equal("4", Moves);
	}

	[Fact]
	public void LandingOnPuddleStampsTheDownFaceAndFillsTheChip()
	{
		// The mission wants colour 7 twice, so one stamp leaves the chip at 1/2 and the cube back
		// in IDLE.
		PlayFirstStage(Level(new[] { Start_ | Floor, Puddle(7), Floor, Floor }, "{\"color\":7,\"count\":2}", 9));
		Roll("downright");
		Assert.Equal("1/2", Chip(0));
		Assert.Equal(1, LevelManager.Instance.cubePlayer.ListSurfaces.Count(f => f.colorBinary == 7 && f.directon == SurfaceDirection.DOWN));
		Assert.Equal(PlayerStates.IDLE, CubeState);
	}

	[Fact]
	public void ClearGradesStarsSavesScoreAndUnlocksNextStage()
	{
		PlayFirstStage();
		// Two rolls clear the real first stage with 5 of its 7 moves left, which is graded 3
		// stars.
		Roll("downright", "downright");
		host.Wait(1);
		Assert.True(Loaded("500_StageClearWindow"));
		Boot(); // the save survives a restart
		host.Wait(2);
		var pin = GUIManager.Instance.StageIndicator.ListContents;
		// Rolling forward shows stage 2 unlocked. Rolling back shows stage 1 with no lock icon and
		// all three stars.
		host.Swipe("downright");
		host.Wait(1);
		Assert.Equal("2", pin[1].StageLabel.text);
		Assert.Same(pin[1].UnLockSp, pin[1].LockIcon.sprite);
		host.Swipe("upleft");
		host.Wait(1);
		Assert.Equal("1", pin[1].StageLabel.text);
		Assert.False(pin[1].LockIcon.gameObject.activeSelf);
		Assert.True(pin[1].Star1.activeSelf && pin[1].Star2.activeSelf && pin[1].Star3.activeSelf);
		Assert.Equal(3, StageDataManager.GetStageScoreCell(0));
		Assert.Equal(1, StageDataManager.GetStageNumClearCell(0));
		// Stage 0 is cleared, stage 1 was made playable by the clear, and stage 2 is still not
		// playable.
		Assert.NotEqual(0, StageDataManager.GetStageStateCell(0) & BitFlags.BIT_STAGE_STATE_CLEARED);
		Assert.NotEqual(0, StageDataManager.GetStageStateCell(1) & BitFlags.BIT_STAGE_STATE_PLAYABLE);
		Assert.Equal(0, StageDataManager.GetStageStateCell(2) & BitFlags.BIT_STAGE_STATE_PLAYABLE);
	}

	/// <summary>
	/// Each row puts a hazard at x 1, so the first roll loses. In the Sticky(6) row the mission
	/// needs 2 but only one sticky floor exists, which gives GAMEOVER_STACK.
	/// </summary>
	public static TheoryData<int[], string, int, MissionStates> Losses = new TheoryData<int[], string, int, MissionStates>
	{
		{ new[] { Start_ | Floor, Hole, Puddle(7) }, Orange, 5, MissionStates.GAMEOVER_HOLE },
		{ new[] { Start_ | Floor, PuddleHole(4), Puddle(7) }, Orange, 5, MissionStates.GAMEOVER_PUDDLEHOLE },
		{ new[] { Start_ | Floor, Needle, Puddle(7) }, Orange, 5, MissionStates.GAMEOVER_NEEDLE },
		{ new[] { Start_ | Floor, Poison, Puddle(7) }, Orange, 5, MissionStates.GAMEOVER_POISON },
		{ new[] { Start_ | Floor, Sticky(6), Floor }, "{\"color\":6,\"count\":2}", 5, MissionStates.GAMEOVER_STACK },
	};

	[Theory, MemberData(nameof(Losses))]
	public void EachLossIsCountedSavedAndOpensGameOver(int[] row, string missions, int limit, MissionStates reason)
	{
		PlayFirstStage(Level(row, missions, limit));
		Roll("downright");
		host.Wait(4);
		Assert.True(Loaded("600_GameOverWindow"));
		Assert.Equal(reason, DataManager.Instance.GameOverReason);
		// Each loss is counted once for stage 0 and saved as a single failure record.
		Assert.Equal(1, StageDataManager.GetStageNumGameOverCell(0));
		var footprint = StageDataManager.GetListStageFailure(0).Single();
		// The record's first two entries must be 1 and 0 in every row, where each hazard sits at x
		// 1 of row 0. Entry 3 must be -1 for hole and needle losses and 0 for the others.
		Assert.Equal(new[] { 1, 0 }, footprint.Take(2));
		Assert.Equal(reason == MissionStates.GAMEOVER_HOLE || reason == MissionStates.GAMEOVER_NEEDLE ? -1 : 0, footprint[3]);
	}

	[Fact]
	public void PushedRockMovesOneCell()
	{
		// The first roll reaches x 1. The second pushes the rock from x 2 to x 3, which is one
		// cell and one unit of local x, and 9 moves become 7.
		PlayFirstStage(Level(new[] { Start_ | Floor, Floor, Rock | Floor, Floor, Puddle(7) }, "{\"color\":7,\"count\":1}", 9));
		var rock = Object.FindObjectsOfType<MovableCubeObject>().Single(c => c.gameObject.activeInHierarchy);
		float x = rock.transform.localPosition.x;
		Roll("downright", "downright");
		Assert.Equal(3, rock.cx);
		Assert.Equal(x + 1, rock.transform.localPosition.x, 3);
		Assert.Equal("7", Moves);
	}

	[Fact]
	public void RockPushedIntoBottomlessHoleLeavesTheHoleOpen()
	{
		// The first roll pushes the rock into the bottomless cell, where it is no longer active.
		// The second roll takes the cube into that same open cell and loses as a hole.
		PlayFirstStage(Level(new[] { Start_ | Floor, Rock | Floor, Bottomless }, Orange, 5));
		Roll("downright");
		host.Wait(2);
		Assert.DoesNotContain(Object.FindObjectsOfType<MovableCubeObject>(), c => c.gameObject.activeInHierarchy);
		Roll("downright");
		host.Wait(2);
		Assert.Equal(MissionStates.GAMEOVER_HOLE, DataManager.Instance.GameOverReason);
		Assert.True(Loaded("600_GameOverWindow"));
		host.Wait(2);
	}

	[Fact]
	public void StickyBlockPushedIntoHoleBecomesStickyFloorThatStampsAndIsAbsorbed()
	{
		// The block at x 1 is pushed into the hole at x 2 and leaves a sticky floor of colour 3,
		// the colour the mission asks for once.
		PlayFirstStage(Level(new[] { Start_ | Floor, (2 << 24) | Floor, Hole, Floor }, "{\"color\":3,\"count\":1}", 6));
		Roll("downright");
		host.Wait(1);
		// Only the low 16 bits, the floor and colour bytes, are compared.
		Assert.Equal(BitFlags.BIT_STAGE_FLOOR_STICKY | 3, StageCellManager.GetCell(2, 0) & 0xFFFF);
		Roll("downright");
		// Rolling onto that floor stamps colour 3, no active block remains, and the stage clears.
		Assert.Equal("1/1", Chip(0));
		Assert.DoesNotContain(Object.FindObjectsOfType<MovableCubeObject>(), c => c.gameObject.activeInHierarchy);
		host.Wait(1);
		Assert.True(Loaded("500_StageClearWindow"));
	}

	// ---- the rules the jobs rest on ----

	[Theory]
	[InlineData(4, 2)] // 2 left
	[InlineData(3, 1)] // 1 left
	public void StarsAreGradedByMovesLeft(int limit, int stars)
	{
		// Two rolls reach the puddle at x 2, so the moves left are the limit minus 2. A limit of 4
		// leaves 2 moves for 2 stars, and a limit of 3 leaves 1 move for 1 star.
		PlayFirstStage(Level(new[] { Start_ | Floor, Floor, Puddle(7), Floor }, Orange, limit));
		Roll("downright", "downright");
		host.Wait(1);
		Assert.True(Loaded("500_StageClearWindow"));
		Assert.Equal(stars, StageDataManager.GetStageScoreCell(0));
	}

	[Fact]
	public void MissionOvershotDoesNotClear()
	{
		// Two puddles of colour 7 meet a count of 1, plus one puddle of colour 4. An overshot
		// count such as 2/1 must not clear the stage, and the cube stays IDLE.
		PlayFirstStage(Level(new[] { Start_ | Floor, Puddle(7), Puddle(7), Puddle(4) }, Orange + ",{\"color\":4,\"count\":1}", 9));
		Roll("downright", "downright", "downright");
		host.Wait(1);
		Assert.Equal("2/1", Chip(0));
		Assert.Equal("1/1", Chip(1));
		Assert.False(Loaded("500_StageClearWindow"));
		Assert.Equal(PlayerStates.IDLE, CubeState);
	}

	[Fact]
	public void StickyMissionIsNotStuckWhileEnoughStickyFloorsRemain()
	{
		// After the first stamp, that cell's floor byte reads normal and one sticky floor remains
		// for the one stamp still needed, so there is no game over. The second roll clears the
		// stage.
		PlayFirstStage(Level(new[] { Start_ | Floor, Sticky(6), Sticky(6), Floor }, "{\"color\":6,\"count\":2}", 9));
		Roll("downright");
		Assert.Equal("1/2", Chip(0));
		Assert.Equal(BitFlags.BIT_STAGE_FLOOR_NORMAL, StageCellManager.GetCell(1, 0) & 0xFF00);
		Assert.False(Loaded("600_GameOverWindow"));
		Roll("downright");
		host.Wait(1);
		Assert.True(Loaded("500_StageClearWindow"));
	}
}
