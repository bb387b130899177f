/*
 * Builds and tears down a grid-based cube puzzle level from packed integer cells, and routes
 * gameplay events between the player cube, pushable cubes, floors and stage objects. The stage
 * select flow creates the player first with MakePlayerCube. MakeLevel then reads the level data,
 * decodes each cell's bit fields into pooled objects placed under this transform, and records
 * every spawned object in listAllGo. Events raised by the player's CubeRotator and by movable
 * cubes update both the scene objects and the flags held in StageCellManager. The retry,
 * next-level and back-to-select paths call DeactiveAll before rebuilding, because it unhooks and
 * destroys the current player.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

public class LevelManager : Singleton<LevelManager>
{
	public GameObject tilePrefab;
	public GameObject playerPrefab;
	public GameObject movableCubePrefab;
	public GameObject staticCubePrefab;

	public GameObject holePrefab;
	public GameObject holeInfPrefab;

	public PlayerFollowCamera followCam;

	public GameObject ConfettiParticleGo;

	/// <summary>
	/// Read by MakePlayerCube to pick StageSelectPosY: true selects 9.2, false selects 30.2. Retry
	/// sets it; next level and back-to-select clear it, each before creating the player.
	/// </summary>
	public bool IsRetry = false;

	/// <summary>
	/// The current player instance. DeactiveAll destroys it and MakePlayerCube replaces it, and the
	/// player fields below are reassigned with it.
	/// </summary>
	private GameObject playerGo;
	private CubeRotator cubeRotator;
	/// <summary>
	/// Pushable cubes of the current level, scanned by cell in the push, sticky and lookup
	/// handlers. Only MakeLevel replaces this list.
	/// </summary>
	private List<CubeBase> listMovables;
	/// <summary>
	/// Floor objects created from the cell data, plus floors added when a cube sticks. Hole tiles
	/// are not in this list.
	/// </summary>
	private List<FloorObject> listFloors;
	/// <summary>
	/// Every object spawned for the level, footprint tiles included. Teardown deactivates and
	/// clears it, and the obstacle, needle and cube-landing handlers find components through it.
	/// </summary>
	private List<GameObject> listAllGo;

	/// <summary>
	/// Shift added to cell coordinates to get local positions. MakeLevel computes it so the level's
	/// player cell lines up with where the player already stands.
	/// </summary>
	private int PlayerOffsetCx;
	private int PlayerOffsetCy;

	public CubePlayer cubePlayer { get; protected set; }

	void Start()
	{
		// Spawned objects are positioned by localPosition under this transform, so the manager
		// itself is placed at the origin.
		gameObject.transform.position = Vector3.zero;
	}

	void LateUpdate()
	{
		if (cubeRotator != null)
		{
			Vector3 move = Vector3.zero;

			Vector3 targetPos = cubePlayer.MoveTargetPos;
		}
	}

	/// <summary>
	/// Instantiates the player at (0, 0.5, 0) under this transform, hooks the three rotator events,
	/// and puts the player on the stage select cell for the current path index. DeactiveAll removes
	/// these handlers, so each call here must be followed by one there before the next call.
	/// </summary>
	private void MakePlayerCube()
	{
		Vector3 pos = new Vector3(0f, 0.5f, 0f);
		playerGo = Instantiate(playerPrefab, pos, Quaternion.identity);
		playerGo.name = "Player";
		playerGo.transform.SetParent(gameObject.transform);

		cubeRotator = playerGo.GetComponent<CubeRotator>();
		cubeRotator.OnMoveStartAction += OnCubeRotatorMoveStart;
		cubeRotator.OnHitStickyFloorAction += OnCubeRotatorHitStickyFloor;
		cubeRotator.OnHitObstacleAction += OnCubeRotatorHitObstacle;

		cubePlayer = playerGo.GetComponent<CubePlayer>();
		cubePlayer.followCam = followCam;

		if (IsRetry == true)
		{
			cubePlayer.StageSelectPosY = 9.2f;
		}
		else
		{
			cubePlayer.StageSelectPosY = 30.2f;
		}
		
		int pathIndex = DataManager.Instance.GetCurrentStageSelectPathIndicesIndex();
		Vector2 cxy = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex(pathIndex);
		cubePlayer.Init((int)cxy.x, (int)cxy.y);
	}

	/// <summary>
	/// Needs MakePlayerCube to have run first, because it reads and writes cubePlayer. The loaded
	/// data holds three entries: the cell grid, the color-to-count mission map shared by the GUI
	/// and MissionManager, and the move limit.
	/// </summary>
	private void MakeLevel()
	{
		object[] obj = JsonFileLoader.Instance.GetLevelData(DataManager.Instance.GetSelectedStageId());
		StageCellManager.Init(obj[0] as int[][]);
		GUIManager.Instance.SetMissionColorCounts(obj[1] as Dictionary<int, int>);
		MissionManager.SetStageMission(obj[1] as Dictionary<int, int>);
		int moveMax = (int)obj[2];

		GUIManager.Instance.SetMoveMax(moveMax);
		GameManager.Instance.SetMoveMax(moveMax);

		int limitX = StageCellManager.LimitX;
		int limitY = StageCellManager.LimitY;

		listMovables = new List<CubeBase>();
		listFloors = new List<FloorObject>();
		listAllGo = new List<GameObject>();

		// The offsets start from the player's current cell, and each cell carrying the player bit
		// subtracts its own coordinates. Example: with the player at (5, 7) and the player bit at
		// (3, 2), the offset is (2, 5), so that cell is drawn at local x 5, z -7, directly under
		// the player.
		int offsetX = cubePlayer.cx;
		int offsetY = cubePlayer.cy;

		// プレイヤー位置オフセットを決める（プレイヤーがステージの左下付近になるように調整する）
		for (int cy = 0; cy < limitY; ++cy)
		{
			for (int cx = 0; cx < limitX; ++cx)
			{
				int cell = StageCellManager.GetCell(cx, cy);

				if ((cell & BitFlags.BIT_STAGE_PLAYER) != 0)
				{
					offsetX -= cx;
					offsetY -= cy;
				}
			}
		}
		PlayerOffsetCx = offsetX;
		PlayerOffsetCy = offsetY;
		cubePlayer.OffsetCx = PlayerOffsetCx;
		cubePlayer.OffsetCy = PlayerOffsetCy;

		Debug.Log("cubePlayer の位置 cx = " + cubePlayer.cx + ", cy = " + cubePlayer.cy);
		Debug.Log("offsetX = " + offsetX + ", offsetY = " + offsetY);

		// The offsets must be final before this pass, because it overwrites cubePlayer.cx and cy
		// with the level's own player cell.
		for (int cy = 0; cy < limitY; ++cy)
		{
			for (int cx = 0; cx < limitX; ++cx)
			{
				int cell = StageCellManager.GetCell(cx, cy);

				if ((cell & 0x10000000) == BitFlags.BIT_STAGE_PLAYER)
				{
					cubePlayer.cx = cx;
					cubePlayer.cy = cy;
				}

				// Bits 0x0000FF00 select the floor kind. Each cell is checked separately for a
				// floor, a movable cube, a static object and a stage object, so one cell can spawn
				// several objects.
				int floorFlag = cell & 0x0000FF00;

				Vector3 pos = Vector3.zero;
				Quaternion rot = Quaternion.identity;
				if (floorFlag == BitFlags.BIT_STAGE_FLOOR_NORMAL)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					// Column maps to +x and row maps to -z, so higher rows lie further toward
					// negative z. Every spawn in this loop uses the same mapping.
					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_STICKY)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_PUDDLE)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_SLIP)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_SAMECOLOR)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_HOLE)
				{
					// Hole tiles come from their own pools and go only into listAllGo, not
					// listFloors, so the sticky floor scans never see them.
					HoleObject holeObject = HoleObject.Pool.GetObject();

					GameObject hole = null;
					hole = holeObject.gameObject;
					hole.name = "Hole";

					hole.transform.SetParent(gameObject.transform);

					hole.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					hole.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(hole);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_HOLE_INF)
				{
					HoleInfObject holeObject = HoleInfObject.Pool.GetObject();

					GameObject holeInf = null;
					holeInf = holeObject.gameObject;
					holeInf.name = "HoleInf";

					holeInf.transform.SetParent(gameObject.transform);

					holeInf.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					holeInf.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(holeInf);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON ||
							floorFlag == BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}
				else if (floorFlag == BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}

				// A cell with no floor kind but a nonzero low byte still gets a floor object, and
				// its Init receives the full cell value.
				if (floorFlag == 0 && (cell & 0x000000FF) != 0)
				{
					FloorObject floorObject = FloorObject.Pool.GetObject();
					floorObject.Init(cx, cy, cell);
					listFloors.Add(floorObject);
					GameObject floorGo = floorObject.gameObject;

					floorGo.transform.SetParent(gameObject.transform);

					floorGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(floorGo);
				}


				// Bits 0x0F000000 select a movable cube. Rock cubes also report when they finish
				// sinking, while the sticky variants only report move completion. Both kinds get
				// the player offsets so they convert cells to positions the same way.
				int movableFlag = cell & 0x0F000000;
				if (movableFlag == BitFlags.BIT_STAGE_MOVABLE_ROCK)
				{
					MovableCubeObject cubeObject = MovableCubeObject.Pool.GetObject();
					cubeObject.Init(cx, cy, cell);
					cubeObject.OnMoveComplete += OnMovableCubeMoveComplete;
					cubeObject.OnSunkComplete += OnMovableCubeSunkComplete;
					cubeObject.OffsetCx = PlayerOffsetCx;
					cubeObject.OffsetCy = PlayerOffsetCy;
					listMovables.Add(cubeObject);
					GameObject cubeRock = cubeObject.gameObject;
					cubeRock.name = "MovableRock";

					cubeRock.transform.SetParent(gameObject.transform);

					// Cubes sit at height 0.5 with a 90-degree x rotation, the same height the
					// player is spawned at.
					cubeRock.transform.localPosition = new Vector3(cx + offsetX, 0.5f, -(cy + offsetY));
					cubeRock.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

					listAllGo.Add(cubeRock);
				}
				else if (movableFlag == BitFlags.BIT_STAGE_MOVABLE_STICKY1 ||
					movableFlag == BitFlags.BIT_STAGE_MOVABLE_STICKY2 ||
					movableFlag == BitFlags.BIT_STAGE_MOVABLE_STICKY3 ||
					movableFlag == BitFlags.BIT_STAGE_MOVABLE_STICKY4)
				{
					MovableCubeObject cubeObject = MovableCubeObject.Pool.GetObject();
					cubeObject.Init(cx, cy, cell);
					cubeObject.OnMoveComplete += OnMovableCubeMoveComplete;
					cubeObject.OffsetCx = PlayerOffsetCx;
					cubeObject.OffsetCy = PlayerOffsetCy;
					listMovables.Add(cubeObject);
					GameObject cubeSticky = cubeObject.gameObject;
					cubeSticky.name = "MovableSticky";

					cubeSticky.transform.SetParent(gameObject.transform);

					cubeSticky.transform.localPosition = new Vector3(cx + offsetX, 0.5f, -(cy + offsetY));
					cubeSticky.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

					listAllGo.Add(cubeSticky);
				}

				// Bits 0x00F00000 select a static obstacle: either tree value, or a rock block
				// raised like the movable cubes.
				int staticFlag = cell & 0x00F00000;
				if (staticFlag == BitFlags.BIT_STAGE_STATIC_TREE1 || staticFlag == BitFlags.BIT_STAGE_STATIC_TREE2)
				{
					StaticObject staticObject = StaticObject.Pool.GetObject();
					staticObject.Init(cx, cy, cell);
					GameObject tree = staticObject.gameObject;

					tree.transform.SetParent(gameObject.transform);

					tree.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					tree.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(tree);
				}
				else if (staticFlag == BitFlags.BIT_STAGE_STATIC_ROCK)
				{
					StaticCubeObject staticCubeObject = StaticCubeObject.Pool.GetObject();
					staticCubeObject.Init(cx, cy, cell);
					GameObject rock = staticCubeObject.gameObject;
					rock.name = "StaticRock";

					rock.transform.SetParent(gameObject.transform);

					rock.transform.localPosition = new Vector3(cx + offsetX, 0.5f, -(cy + offsetY));
					rock.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

					listAllGo.Add(rock);
				}

				// Any nonzero value in bits 0x000F0000 spawns a stage object. The obstacle and
				// cube-landing handlers clear these same bits when they deactivate it.
				int stageObjectFlag = cell & 0x000F0000;
				if (stageObjectFlag != 0)
				{
					StageObject stageObject = StageObject.Pool.GetObject();
					stageObject.Init(cx, cy, cell);
					GameObject stageObjectGo = stageObject.gameObject;
					stageObjectGo.transform.SetParent(gameObject.transform);

					stageObjectGo.transform.localPosition = new Vector3(cx + offsetX, 0f, -(cy + offsetY));
					stageObjectGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

					listAllGo.Add(stageObjectGo);
				}
			}
		}

		// 失敗足跡を付ける
		int selectedStageId = DataManager.Instance.GetSelectedStageId();
		// Each saved failure is a list of cell x, cell y, rotation id and death state, in the
		// order OnGameOver writes them.
		List<List<int>> listFailures = StageDataManager.GetListStageFailure(selectedStageId);

		Debug.Log("selectedStageId = " + selectedStageId);
		Debug.Log("listFailures = " + listFailures);
		if (listFailures != null)
		{
			Debug.Log("listFailures.Count = " + listFailures.Count);
		}

		if (listFailures != null)
		{
			Debug.Log("MakeFailureFace 失敗の数は = " + listFailures.Count);
			for (int i = 0; i < listFailures.Count; i++)
			{
				int cx = listFailures[i][0];
				int cy = listFailures[i][1];

				int cell = StageCellManager.GetCell(cx, cy);

				// Footprints are skipped wherever the current cell data has a hole floor.
				if ((cell & 0x0000FF00) == BitFlags.BIT_STAGE_FLOOR_HOLE)
				{
					continue;
				}

				int rotId = listFailures[i][2];
				int deathState = listFailures[i][3];

				if (deathState == -1)  // 穴か針に落ちて死んだ場合は表示しない
				{
					continue;
				}

				FillDeadFaceTile tileObject = FillDeadFaceTile.Pool.GetObject();
				GameObject tile = tileObject.gameObject;
				tile.name = "DeadFace";

				tile.transform.SetParent(gameObject.transform);

				// Raised 0.01 above the floor tiles at height 0, and named so DoFaceUpForGameOver
				// can find it by name.
				tile.transform.localPosition = new Vector3(cx + offsetX, 0.01f, -(cy + offsetY));
				Debug.Log("rotId = " + rotId);
				// Rotation ids 0 to 3 each pick a yaw. Any other id keeps the default rotation,
				// which is the same as id 1.
				Quaternion targetRotation = Quaternion.Euler(90f, 0f, 0f);
				if (rotId == 0) targetRotation = Quaternion.Euler(90f, 0f, 90f);
				else if (rotId == 1) targetRotation = Quaternion.Euler(90f, 0f, 0f);
				else if (rotId == 2) targetRotation = Quaternion.Euler(90f, 90f, 0f);
				else if (rotId == 3) targetRotation = Quaternion.Euler(90f, -180f, 0f);
				tile.transform.rotation = targetRotation;

				listAllGo.Add(tile);
			}
		}
	}

	/// <summary>
	/// Runs when the player starts a move. Every idle movable cube whose cell equals the rotator's
	/// reported cell is pushed in the rotator's direction (vx, vy), with one sound per pushed cube.
	/// </summary>
	private void OnCubeRotatorMoveStart()
	{
		// プレイヤーが別のキューブを押したかどうか
		// ステージ内のキューブをすべて検査する
		foreach (CubeBase cubeBase in listMovables)
		{
			if (cubeBase.state == CubeStates.IDLE)
			{
				if (cubeRotator.cx == cubeBase.cx && cubeRotator.cy == cubeBase.cy)
				{
					AudioPlayer.PlaySe(Const.SE_PUSH_CUBE);
					cubeBase.Push(cubeRotator.vx, cubeRotator.vy);
				}
			}
		}
	}

	/// <summary>
	/// First refreshes the sticky floor objects on the player's cell with the current cell value.
	/// Then every STATIC cube on that cell gets a new floor object, built from the player's cell
	/// value and placed at the cube's position lowered to y 0.
	/// </summary>
	private void OnCubeRotatorHitStickyFloor()
	{
		int cell = StageCellManager.GetCell(cubeRotator.cx, cubeRotator.cy);
		foreach (FloorObject floorObject in listFloors)
		{
			if (floorObject.GetFloorType() == FloorType.STICKY)
			{
				if (cubeRotator.cx == floorObject.cx && cubeRotator.cy == floorObject.cy)
				{
					floorObject.SetBinary(cell);
					Debug.Log("OnCubeRotatorHitStickyFloor cellBinary = " + cell);
				}
			}
		}

		CubeBase target = null;

		// プレイヤーが別のキューブを接着したかどうか
		// ステージ内のキューブをすべて検査する
		foreach (CubeBase cubeBase in listMovables)
		{
			// 対象のキューブがStateが動いていない（止まっている）ときのみ有効とする
			if (cubeBase.state == CubeStates.STATIC)
			{
				if (cubeRotator.cx == cubeBase.cx && cubeRotator.cy == cubeBase.cy)
				{
					target = cubeBase;

					// キューブがあった場所に接着床を作る
					{
						FloorObject floorObject = FloorObject.Pool.GetObject();
						floorObject.Init(cubeBase.cx, cubeBase.cy, cell);
						listFloors.Add(floorObject);
						GameObject floorGo = floorObject.gameObject;
						floorGo.name = "hgogoeoge";

						floorGo.transform.SetParent(gameObject.transform);

						Vector3 targetnPos = cubeBase.transform.localPosition;
						targetnPos.y = 0f;
						floorGo.transform.localPosition = targetnPos;
						floorGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

						listAllGo.Add(floorGo);
					}
				}
			}
		}

		Debug.Log("targetCube = " + target);
		// キューブは接着したので消す
		if (target != null)
		{
			// Only the last matching cube is hidden. It is deactivated but stays in listMovables,
			// so later scans by position still find it.
			target.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates every stage object on the player's cell. Only if at least one was found, it
	/// clears bits 0x000F0000 of that cell in StageCellManager so the cell data matches the scene.
	/// </summary>
	private void OnCubeRotatorHitObstacle()
	{
		bool isHit = false;
		foreach (GameObject go in listAllGo)
		{
			StageObject stageObject = go.GetComponent<StageObject>();
			if (stageObject != null)
			{
				if (stageObject.cx == cubeRotator.cx && stageObject.cy == cubeRotator.cy)
				{
					isHit = true;
					go.GetComponent<StageObject>().DeactiveObject();
				}
			}
		}

		if (isHit == true)
		{
			StageCellManager.RemoveFlag(cubeRotator.cx, cubeRotator.cy, 0x000F0000);
		}
	}

	/// <summary>
	/// A linear scan that returns the first cube on the cell whatever its state, or null when none
	/// is there.
	/// </summary>
	public CubeBase GetCubeIfExistPos(int cx, int cy)
	{
		foreach (CubeBase cubeBase in listMovables)
		{
			if (cubeBase.cx == cx && cubeBase.cy == cy)
			{
				return cubeBase;
			}
		}

		return null;
	}

	/// <summary>
	/// Flips every needle floor in listAllGo, ON to OFF and OFF to ON, in both the cell flags and
	/// the floor object. The else-if keeps a floor that was just flipped from flipping back in the
	/// same pass.
	/// </summary>
	public void SwapStageNeedle()
	{
		foreach (GameObject go in listAllGo)
		{
			FloorObject floor = go.GetComponent<FloorObject>();
			if (floor != null)
			{
				if (floor.GetFloorType() == FloorType.NEEDLE_ON)
				{
					StageCellManager.RemoveFlag(floor.cx, floor.cy, 0x00000F00);
					StageCellManager.AddFlag(floor.cx, floor.cy, BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF);
					floor.NeedleOff();
				}
				else if (floor.GetFloorType() == FloorType.NEEDLE_OFF)
				{
					StageCellManager.RemoveFlag(floor.cx, floor.cy, 0x00000F00);
					StageCellManager.AddFlag(floor.cx, floor.cy, BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON);
					floor.NeedleOn();
				}
			}
		}
	}

	/// <summary>
	/// Called by each movable cube when it lands on a cell. Stage objects on that cell are
	/// deactivated and their cell bits cleared, and a raised needle under the cube is switched off
	/// in both the floor object and the cell flags.
	/// </summary>
	public void OnMovableCubeMoveComplete(int cx, int cy)
	{
		foreach (GameObject go in listAllGo)
		{
			StageObject stageObject = go.GetComponent<StageObject>();
			if (stageObject != null)
			{
				if (stageObject.cx == cx && stageObject.cy == cy)
				{
					go.GetComponent<StageObject>().DeactiveObject();
					StageCellManager.RemoveFlag(cx, cy, 0x000F0000);
				}
			}
			FloorObject floor = go.GetComponent<FloorObject>();
			if (floor != null)
			{
				if (floor.cx == cx && floor.cy == cy)
				{
					// サイの上にいた場合は復活した針はオフで復活する
					if (floor.GetFloorType() == FloorType.NEEDLE_ON)
					{
						go.GetComponent<FloorObject>().NeedleOff();
						floor.SetFloorType(FloorType.NEEDLE_OFF);
						StageCellManager.RemoveFlag(cx, cy, 0x0000FF00);
						StageCellManager.AddFlag(cx, cy, BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF);
					}
				}
			}
		}
	}

	/// <summary>
	/// When a rock cube finishes sinking, a PUDDLE_HOLE floor on that cell becomes PUDDLE. Only the
	/// floor object's type changes; the cell flags stay as they are.
	/// </summary>
	public void OnMovableCubeSunkComplete(int cx, int cy)
	{
		foreach (GameObject go in listAllGo)
		{
			FloorObject floor = go.GetComponent<FloorObject>();
			if (floor != null)
			{
				if (floor.cx == cx && floor.cy == cy && floor.GetFloorType() == FloorType.PUDDLE_HOLE)
				{
					// 床の状態をPUDDLE_HOLEからPUDDLEに戻す
					floor.SetFloorType(FloorType.PUDDLE);
				}
			}
		}
	}

	public void DeactiveTargetObject(GameObject target)
	{
		target.SetActive(false);
	}

	/// <summary>
	/// This method and the ones that follow forward to the current CubePlayer or CubeRotator, so
	/// they need a player created by MakePlayerCube.
	/// </summary>
	public void DoIyaIya()
	{
		cubePlayer.IyaIyaAction();
	}

	public void DoFaceFront(System.Action onCompAction)
	{
		cubeRotator.FaceFront(onCompAction);
	}

	public void DoFunAnimation()
	{
		cubePlayer.FunAnimation();
	}

	public void DoStopAnimation()
	{
		cubePlayer.StopAnimation();
	}

	public void DoDeactiveAnimation()
	{
		cubePlayer.DeactiveAnimation();
	}

	public bool CheckIsFaceFront()
	{
		return cubeRotator.IsFaceFront();
	}

	public void SetPlayerState(PlayerStates pState)
	{
		// The state is stored on the rotator, not on CubePlayer.
		cubeRotator.state = pState;
		Debug.LogFormat("<color=yellow>LevelManager SetPlayerState = {0}</color>", pState);
	}


	/// <summary>
	/// Entry point for stage select. It creates the player and, unless self play is on, starts the
	/// camera's downward move. OnStartGame must follow before any level exists.
	/// </summary>
	public void StartStageSelect()
	{
		MakePlayerCube();

		if (!GameMainScene.IsSelfPlay) followCam.StartCameraMoveDown();
	}

	/// <summary>
	/// Builds the level around the player already placed, then switches the player into game mode.
	/// </summary>
	public void OnStartGame()
	{
		MakeLevel();
		cubePlayer.OnStartGame();  // プレイヤーキューブを歩いている状態にする
	}

	/// <summary>
	/// DeactiveAll runs first because it unhooks and destroys the old player. IsRetry is set before
	/// MakePlayerCube so the new player gets the retry StageSelectPosY.
	/// </summary>
	public void OnRetryLevel()
	{
		IsRetry = true;
		DeactiveAll();
		MakePlayerCube();

		MakeLevel();
		cubePlayer.RetryGame();

	}

	/// <summary>
	/// Clears the level and rebuilds only the player. listMovables and listFloors keep the old
	/// level's entries until the next MakeLevel.
	/// </summary>
	public void BackToStageSelect()
	{
		IsRetry = false;
		DeactiveAll();
		MakePlayerCube();
	}

	/// <summary>
	/// The same teardown and rebuild as a retry, but with IsRetry cleared and the player started
	/// through OnStartGame instead of RetryGame.
	/// </summary>
	public void OnNextLevel()
	{
		IsRetry = false;
		DeactiveAll();
		MakePlayerCube();

		MakeLevel();
		cubePlayer.OnStartGame();
	}

	/// <summary>
	/// Places the confetti 7 units above the player's local position and shows it, then starts the
	/// GUI confetti with the given loop choice.
	/// </summary>
	public void ShowConfettiParticle(bool isLoop)
	{
		Vector3 pos = cubePlayer.transform.localPosition;
		pos.y += 7f;
		ConfettiParticleGo.transform.localPosition = pos;
		ConfettiParticleGo.SetActive(true);

		GUIManager.Instance.PlayConfettiParticle(isLoop);
	}

	/// <summary>
	/// Saves one failure record for the selected stage, which MakeLevel reads back as a footprint.
	/// The record holds cell x, cell y and the dead face rotation id, then -1 for hole or needle
	/// game overs and 0 for any other reason.
	/// </summary>
	public void OnGameOver()
	{
		Debug.Log("死んだ場所 cx = " + cubePlayer.cx + ", cubePlayer.cy = " + cubePlayer.cy);
		cubeRotator.ReadyForGameOver();

		int selectedStageId = DataManager.Instance.GetSelectedStageId();

		// 死んだ座標と向きを保存
		List<int> failures = new List<int>();
		failures.Add(cubePlayer.cx);
		failures.Add(cubePlayer.cy);
		failures.Add(cubeRotator.DeadFaceRotId);

		if (DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_HOLE ||
			DataManager.Instance.GameOverReason == MissionStates.GAMEOVER_NEEDLE)
		{
			failures.Add(-1);
		}
		else
		{
			int cell = StageCellManager.GetCell(cubePlayer.cx, cubePlayer.cy);
			failures.Add(0);
		}

		StageDataManager.SaveListStageFailure(selectedStageId, failures);
	}

	/// <summary>
	/// Hides any visible footprint already on the player's cell, matched by name and by exact local
	/// position using the same offsets as MakeLevel. After the rotator finishes facing up, a new
	/// footprint is spawned there with the same rotation table and added to listAllGo for teardown.
	/// The player is hidden once the tile's fade-in completes.
	/// </summary>
	public void DoFaceUpForGameOver()
	{
		foreach (GameObject go in listAllGo)
		{
			// 表を向いている足跡を非表示にする 
			if (go.activeInHierarchy == true)
			{
				if (go.name == "DeadFace")
				{
					Vector3 pos = go.transform.localPosition;

					if (pos.x == cubePlayer.cx + PlayerOffsetCx && pos.z == -(cubePlayer.cy + PlayerOffsetCy))
					{
						go.SetActive(false);
					}
				}
			}
		}

		cubeRotator.FaceUpForGameOver(() =>
		{
			FillDeadFaceTile tileObject = FillDeadFaceTile.Pool.GetObject();
			GameObject tile = tileObject.gameObject;
			tile.name = "DeadFace";

			tile.transform.SetParent(gameObject.transform);

			tile.transform.localPosition = new Vector3(cubePlayer.cx + PlayerOffsetCx, 0.01f, -(cubePlayer.cy + PlayerOffsetCy));
			Quaternion targetRotation = Quaternion.Euler(90f, 0f, 0f);
			if (cubeRotator.DeadFaceRotId == 0) targetRotation = Quaternion.Euler(90f, 0f, 90f);
			else if (cubeRotator.DeadFaceRotId == 1) targetRotation = Quaternion.Euler(90f, 0f, 0f);
			else if (cubeRotator.DeadFaceRotId == 2) targetRotation = Quaternion.Euler(90f, 90f, 0f);
			else if (cubeRotator.DeadFaceRotId == 3) targetRotation = Quaternion.Euler(90f, -180f, 0f);
			tile.transform.rotation = targetRotation;

			listAllGo.Add(tile);

			tileObject.AlphaIn(() =>
			{
				cubePlayer.gameObject.SetActive(false);
			});
		});
	}

	/// <summary>
	/// Does the same as DeactiveAll but is public. Level objects come from pools and are only
	/// deactivated; only the instantiated player is destroyed. cubeRotator must be set, so
	/// MakePlayerCube has to have run at least once, while listAllGo may still be null before the
	/// first MakeLevel.
	/// </summary>
	public void DeactiveAllForRestart()
	{
		if (listAllGo != null)
		{
			foreach (GameObject go in listAllGo)
			{
				go.SetActive(false);
			}

			listAllGo.Clear();
		}

		GUIManager.Instance.StopConfettiParticle();
		ConfettiParticleGo.gameObject.SetActive(false);

		cubeRotator.OnMoveStartAction -= OnCubeRotatorMoveStart;
		cubeRotator.OnHitStickyFloorAction -= OnCubeRotatorHitStickyFloor;
		cubeRotator.OnHitObstacleAction -= OnCubeRotatorHitObstacle;

		Destroy(playerGo);
	}

	/// <summary>
	/// The teardown used by retry, next level and back-to-select. The handlers are removed from the
	/// old rotator before its player is destroyed, so the old rotator keeps no reference to them.
	/// </summary>
	private void DeactiveAll()
	{
		if (listAllGo != null)
		{
			foreach (GameObject go in listAllGo)
			{
				go.SetActive(false);
			}

			listAllGo.Clear();
		}

		GUIManager.Instance.StopConfettiParticle();
		ConfettiParticleGo.gameObject.SetActive(false);

		cubeRotator.OnMoveStartAction -= OnCubeRotatorMoveStart;
		cubeRotator.OnHitStickyFloorAction -= OnCubeRotatorHitStickyFloor;
		cubeRotator.OnHitObstacleAction -= OnCubeRotatorHitObstacle;

		Destroy(playerGo);
	}
}
