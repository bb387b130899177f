/*
 * Moves a player cube across a cell grid held in StageCellManager bit flags, one roll per swipe,
 * and reacts to the floor it lands on. DoRotate turns a swipe into a one-cell step and MMMMMMMove
 * checks the target cell. It moves the player flag and may push a block, then sets a rotate state.
 * RotateAnimation tips the cube around an edge pivot with DOTween, and PivotRotationComp settles
 * the pose and picks the floor effect: stamp, jump, fall, needle, switch, obstacle or slide. All
 * movement state lives on the shared CubePlayer, and input is taken only while that state is IDLE,
 * so the running tweens gate the next move.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;
using DG.Tweening;

/// <summary>
/// Keeps almost no state of its own; the forwarding properties below read and write the CubePlayer,
/// so every change made here is visible to anything else holding that player.
/// </summary>
public class CubeRotator : MonoBehaviour {

	/// <summary>
	/// Source of all shared movement state; the properties below dereference it on every access.
	/// </summary>
	public  CubePlayer player;

	/// <summary>
	/// Root of the face meshes, rotated by the Face* methods and reset to identity in Init;
	/// DoRotateJumping puts FaceAnimGo back under it.
	/// </summary>
	public GameObject surfaces;
	public GameObject FaceAnimGo;

	public GameObject stampParticlePrefab;

	/// <summary>
	/// Invoked directly when a step is committed, and again for each extra cell taken during a
	/// slide.
	/// </summary>
	public System.Action OnMoveStartAction;
	/// <summary>
	/// Invoked from DoStamping only after landing on a sticky floor.
	/// </summary>
	public System.Action OnHitStickyFloorAction;
	/// <summary>
	/// Invoked in PivotRotationComp just before DoJumpHitObstacle starts its hop.
	/// </summary>
	public System.Action OnHitObstacleAction;


	//----------------------------------


	private InputManager inputManager;
	private GameManager gameManager;
	private GUIManager guiManager;

	/// <summary>
	/// Counts Update frames spent sliding into the current cell; the slide reaches the cell at 10
	/// and the counter goes back to 0.
	/// </summary>
	private int slipTime;

	/// <summary>
	/// Whether the previous settled landing was on a needle switch, so DoSwitchNeedle acts only
	/// when this changes.
	/// </summary>
	private bool isOnSwitch;

	/// <summary>
	/// Euler rotation that FaceUpForGameOver tweens to; chosen in ReadyForGameOver from where
	/// surface id 0 faces.
	/// </summary>
	private Vector3 DeadFaceRot = Vector3.zero;
	/// <summary>
	/// 0 to 3, chosen in ReadyForGameOver from where surface id 4 faces.
	/// </summary>
	public int DeadFaceRotId = 0;


	/// <summary>
	/// Caches the singletons used by input polling, move counting and popups; the movement methods
	/// rely on these being set.
	/// </summary>
	void Awake(){
		inputManager = Singleton<InputManager>.Instance;
		gameManager = Singleton<GameManager>.Instance;
		guiManager = Singleton<GUIManager>.Instance;
	}

	void OnDestroy(){
		Debug.Log ("CubeRotator::OnDestroy");
	}

	/// <summary>
	/// IDLE is the only state in which DoRotate accepts a new step; every tween ends by setting a
	/// new state.
	/// </summary>
	public PlayerStates state{
		get{ return player.state; }
		set{ player.state = value; }
	}

	//--

	public int cx{
		get{ return player.cx; }
		set{ player.cx = value; }
	}
	public int cy{
		get{ return player.cy; }
		set{ player.cy = value; }
	}

	//--

	public int vx{
		get{ return player.vx; }
		set{ player.vx = value; }
	}
	public int vy{
		get{ return player.vy; }
		set{ player.vy = value; }
	}

	//--

	public int OffsetCx{
		get{ return player.OffsetCx; }
	}
	public int OffsetCy{
		get{ return player.OffsetCy; }
	}

	//--

	public Vector3 moveTargetPos{
		get{ return player.MoveTargetPos; }
		set{ player.MoveTargetPos = value; }
	}
	public float targetRotX{
		get{ return player.TargetRotX; }
		set{ player.TargetRotX = value; }
	}
	public float targetRotZ{
		get{ return player.TargetRotZ; }
		set{ player.TargetRotZ = value; }
	}

	public Transform cubeTransform{
		get{ return player.CubeTransform; }
		set{ player.CubeTransform = value; }
	}
	public Transform leftTransform{
		get{ return player.LeftTransform; }
		set{ player.LeftTransform = value; }
	}
	public Transform rightTransform{
		get{ return player.RightTransform; }
		set{ player.RightTransform = value; }
	}
	public Transform fronTransform{
		get{ return player.FronTransform; }
		set{ player.FronTransform = value; }
	}
	public Transform backTransform{
		get{ return player.BackTransform; }
		set{ player.BackTransform = value; }
	}

	public float rotTime{
		get{ return player.RotTime; }
		set{ player.RotTime = value; }
	}

	public CubeFaceAnimation cubeFaceAnim{
		get{ return player.CubeFaceAnim; }
		set{ player.CubeFaceAnim = value; }
	}

	/// <summary>
	/// The setter is empty, so assignments are silently ignored and the curve always comes from the
	/// player.
	/// </summary>
	public AnimationCurve customEasing{
		get{ return player.CustomEasing; }
		protected set{}
	}

	/// <summary>
	/// As with customEasing, assignments are ignored; the list is always the player's.
	/// </summary>
	public List<CubeSurface> listSurfaces{
		get{ return player.ListSurfaces; }
		protected set{}
	}
		

	/// <summary>
	/// Returns the cube to its starting pose: face meshes unrotated, every surface's logical
	/// direction reset to front, switch memory cleared, and the target position snapped to the
	/// current cell.
	/// </summary>
	public void Init(){

		Debug.Log ("CubeRotator::Init");

		surfaces.transform.localRotation = Quaternion.identity;

		foreach (CubeSurface s in listSurfaces) {
			s.FaceFrontDirection ();
		}

		isOnSwitch = false;

		moveTargetPos = CalcMoveTargetPos ();

		cubeFaceAnim.SetAnimationState (CubeFaceStates.OpenEye);
	}

	/// <summary>
	/// Expects DoRotate to have set exactly one of vx, vy to plus or minus 1. For example, cx=2,
	/// cy=3, vx=1 tests cell (3,3), and a pushed block would go to (4,3). Each refusal returns
	/// before RotateAnimation, so no roll plays and state stays IDLE.
	/// </summary>
	public void MMMMMMMove(){
		if (vx != 0 || vy != 0) {

			int cell = StageCellManager.GetCell (cx + vx, cy + vy);

			// A cell with no floor bits cannot be entered.
			if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == 0) {
				return;
			}
			// Any BIT_MASK_CUBE_MOVABLE bit refuses the move outright; only blocks under
			// BIT_MASK_CUBE_WITH_VAL are pushed below.
			if ((cell & BitFlags.BIT_MASK_CUBE_MOVABLE) != 0) {
				return;
			}

			// On a same-color floor the roll is allowed only if the surface that will end up on
			// the bottom already has the floor's color; otherwise the popup shows and the move is
			// cancelled.
			if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_SAMECOLOR) {
				int color = cell & BitFlags.BIT_MASK_STAGE_FLOOR_COLOR;
				if(!CheckNextDownSurfaceColorWithTargetColorBinary (color)){
					Debug.Log ("ここで吹き出し出す");
					Singleton<GUIManager>.Instance.ShowSameColorPopup ();
					return;
				}
			}

			if ((cell & BitFlags.BIT_MASK_CUBE_WITH_VAL) == 0) {
				// The flag is removed before cx, cy change so the old coordinates are cleared;
				// swapping these steps would leave a stale player bit.
				StageCellManager.RemoveFlag (cx, cy, BitFlags.BIT_STAGE_PLAYER);
				StageCellManager.AddFlag (cx + vx, cy + vy, BitFlags.BIT_STAGE_PLAYER);
				cx += vx;
				cy += vy;

				// Landing on a slip floor uses ROTATE_FOR_SLIP, which PivotRotationComp keeps so
				// it can start a slide once the roll ends.
				if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_SLIP) {
					if ((cell & BitFlags.BIT_MASK_CUBE_WITH_VAL) == 0) {
						state = PlayerStates.ROTATE_FOR_SLIP;
					} else {
						state = PlayerStates.ROTATE;
					}
				} else {
					state = PlayerStates.ROTATE;
				}
				// Recomputed after cx, cy advance, so it names the destination cell.
				moveTargetPos = CalcMoveTargetPos ();

				OnMoveStartAction ();
				gameManager.AddMoveCount ();

				// Horizontal and vertical steps play different sounds; exactly one branch fires
				// because one axis is zero.
				if (Mathf.Abs (vx) > 0) {
					AudioPlayer.PlaySe (Const.SE_FILL_MOVE_XYLO1);
				} else if (Mathf.Abs (vy) > 0) {
					AudioPlayer.PlaySe (Const.SE_FILL_MOVE_XYLO2);
				}

			} else {

				// The cell two steps ahead, where a pushed block would land.
				int next2cell = StageCellManager.GetCell (cx + vx * 2, cy + vy * 2);

				if ((next2cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) != 0) {
					if ((next2cell & BitFlags.BIT_MASK_CUBE_MOVABLE) == 0 && (next2cell & BitFlags.BIT_MASK_CUBE_WITH_VAL) == 0) {
							// A block is never pushed onto an active needle.
							if ((next2cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON) {
								return;
							}

							// A block still in MOVE or FALL state cannot be pushed again until it
							// settles.
							CubeBase cube = Singleton<LevelManager>.Instance.GetCubeIfExistPos (cx + vx, cy + vy);
							if (cube != null) {
								Debug.Log ("arimasu cube = "+cube.state);
								if (cube.state == CubeStates.MOVE || cube.state == CubeStates.FALL) {
									return;
								}
							} 

							StageCellManager.RemoveFlag (cx, cy, BitFlags.BIT_STAGE_PLAYER);
							StageCellManager.AddFlag (cx + vx, cy + vy, BitFlags.BIT_STAGE_PLAYER);

							// Only the block's value bits are carried over from the target cell to
							// the cell beyond; the player bit moves into the target cell.
							StageCellManager.RemoveFlag (cx + vx, cy + vy, cell & BitFlags.BIT_MASK_CUBE_WITH_VAL);
							StageCellManager.AddFlag (cx + vx * 2, cy + vy * 2, cell & BitFlags.BIT_MASK_CUBE_WITH_VAL);

							cx += vx;
							cy += vy;

							state = PlayerStates.ROTATE;
							moveTargetPos = CalcMoveTargetPos ();

							OnMoveStartAction ();
							gameManager.AddMoveCount ();

							if (Mathf.Abs (vx) > 0) {
								AudioPlayer.PlaySe (Const.SE_FILL_MOVE_XYLO1);
							} else if (Mathf.Abs (vy) > 0) {
								AudioPlayer.PlaySe (Const.SE_FILL_MOVE_XYLO2);
							}

					}
				}

			}

		}

		// Reached whenever no early return fired; if no step was committed, state is still IDLE
		// and RotateAnimation does nothing.
		RotateAnimation ();
	}

	//------------------------------

	void Update () {

		if (Input.GetMouseButton (0)) {
			// Holding the button shortens each roll by 0.8% per frame down to 0.16 s. Starting
			// from 0.20 s, about 28 frames reach the floor, since 0.20 × 0.992^28 ≈ 0.16.
			rotTime *= 0.992f;
			if (rotTime < 0.16f) {
				rotTime = 0.16f;
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			rotTime = 0.20f;
		}

		//-------------------
		// SLIP

		if (state == PlayerStates.SLIP) {

			// cx, cy already point at the destination when a slide frame runs, so the lerp moves
			// from the previous cell (cx - vx) toward cx.
			slipTime++;

			// Progress runs 0.1 to 1.0 over 10 frames; for example slipTime=5, cx=4, vx=1 gives x
			// = Lerp(3, 4, 0.5) = 3.5.
			float progress = (float)slipTime / 10.0f;
			float x = Mathf.Lerp (cx - vx, cx, progress);
			float y = Mathf.Lerp (cy - vy, cy, progress);
			// Grid-to-local mapping: x is grid x plus OffsetCx, height is fixed at 0.5, and z is
			// the negated grid y plus OffsetCy, so larger grid y moves toward -z.
			gameObject.transform.localPosition = new Vector3 (x + OffsetCx, 0.5f, -(y + OffsetCy));

			// Kept in step with cx, cy while sliding, since the slide can advance them again.
			moveTargetPos = CalcMoveTargetPos ();

			// The cell is reached; its floor decides whether the cube stamps, jumps, stops, or
			// slides one more cell.
			if (slipTime == 10) {
				slipTime = 0;
				int cell = StageCellManager.GetCell (cx, cy);
				if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_STICKY 
					|| (cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_PUDDLE) {
					DoStamping (cell & BitFlags.BIT_MASK_STAGE_FLOOR_COLOR);
					Debug.Log ("ここがとおってない");
					return;

				} else if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_JUMP) {
					DoRotateJumping ();
					return;
				} else if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_NORMAL) {
					state = PlayerStates.IDLE;
					return;
				} else {

					//----------------
					// 滑る床続けるかの判定

					int nextCell = StageCellManager.GetCell (cx + vx, cy + vy);
					if ((nextCell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_SLIP) {
						if ((nextCell & BitFlags.BIT_MASK_CUBE_MOVABLE) == 0 && (nextCell & BitFlags.BIT_MASK_CUBE_WITH_VAL) == 0) {
							StageCellManager.RemoveFlag (cx, cy, BitFlags.BIT_STAGE_PLAYER);
							StageCellManager.AddFlag (cx + vx, cy + vy, BitFlags.BIT_STAGE_PLAYER);
							cx += vx;
							cy += vy;

							OnMoveStartAction ();

						} else {
							Debug.Log ("1 はいここ");
							state = PlayerStates.IDLE;
							vy = vx = 0;
						}
					} else {
						// The next cell is not slippery. While still on a slip floor, the cube
						// slides once more onto any floored, free cell; that cell's floor is
						// judged after the next 10 frames.
						Debug.Log ("次が滑る床ではない");
						int currentCell = StageCellManager.GetCell (cx, cy);
						nextCell = StageCellManager.GetCell (cx + vx, cy + vy);
						if ((currentCell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_SLIP) {
							Debug.Log ("1 今が滑る床");
							if ((nextCell & BitFlags.BIT_MASK_CUBE_WITH_VAL) == 0 && (nextCell & BitFlags.BIT_MASK_CUBE_MOVABLE) == 0
								&& (nextCell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) != 0) {
								Debug.Log ("1 次が動かないCUBE も 動くCUBE ではない");
								StageCellManager.RemoveFlag (cx, cy, BitFlags.BIT_STAGE_PLAYER);
								StageCellManager.AddFlag (cx + vx, cy + vy, BitFlags.BIT_STAGE_PLAYER);
								cx += vx;
								cy += vy;

								OnMoveStartAction ();
							} else {
								Debug.Log ("2 はいここ");
								state = PlayerStates.IDLE;
								vy = vx = 0;
							}
						} else {
							Debug.Log ("3 はいここ = " + (currentCell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR));
							// Stopping clears the step so a later roll starts with vx = vy = 0
							// before the new swipe is applied.
							state = PlayerStates.IDLE;
							vy = vx = 0;
							// After stopping off a slip floor, the current cell's effect (stamp,
							// jump or needle) is applied in place.
							if ((currentCell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_STICKY 
								|| (currentCell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_PUDDLE) {
								DoStamping (currentCell & BitFlags.BIT_MASK_STAGE_FLOOR_COLOR);
								Debug.Log ("ここがとおってない");
							} else if ((currentCell & BitFlags.BIT_MASK_LO_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_JUMP) {
								DoRotateJumping ();
							} else if ((currentCell & BitFlags.BIT_MASK_LO_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON) {
								DoJumpHitNeedleDeath ();
							}
						}
					}
				}
			}
		}
		//-------------------

		if (inputManager.isMoveRotEnable && !UITouchChecker.IsTouch()) {
			DoRotate ();
		}

	}
		

	/// <summary>
	/// Tap and swipe force a fixed roll duration; Update resets it to 0.20 s on mouse release.
	/// </summary>
	public void OnMultiTapHandler(){
		Debug.Log ("OnMultiTapHandler");
		rotTime = 0.18f;
		DoRotate ();
	}
	public void OnSwipeHandler(){
		rotTime = 0.21f;
		DoRotate ();
	}
	/// <summary>
	/// Maps the diagonal swipe directions onto grid steps: UpLeft gives vx=-1, DownRight vx=+1,
	/// UpRight vy=-1, DownLeft vy=+1. Any other direction leaves both at zero and nothing moves.
	/// </summary>
	void DoRotate () {

		//------------------------------

		if (state == PlayerStates.IDLE) {
			vx = 0;
			vy = 0;

			if (inputManager.swipeDirection == SwipeDirection.UpLeft) {
				vx = -1;
				MMMMMMMove ();
			} else if (inputManager.swipeDirection == SwipeDirection.DownRight) {
				vx = 1;
				MMMMMMMove ();
			} else if (inputManager.swipeDirection == SwipeDirection.UpRight) {
				vy = -1;
				MMMMMMMove ();
			} else if (inputManager.swipeDirection == SwipeDirection.DownLeft) {
				vy = 1;
				MMMMMMMove ();
			}
				
		}
		//------------------------------
	}


	void RocketMoveAnimation(){
		if (state == PlayerStates.ROTATE || state == PlayerStates.ROTATE_FOR_SLIP) {

			Vector3 pos = new Vector3 (cx + player.OffsetCx, 0.5f, -(cy + player.OffsetCy));

			Vector3 dtozero = pos - gameObject.transform.localPosition;
			Vector3 upPos = gameObject.transform.localPosition + dtozero * 0.7f;
			upPos.y = 2.0f;

			Sequence seq = DOTween.Sequence ();
			seq.Append( gameObject.transform.DOLocalMove (upPos, 0.13f).SetEase (Ease.OutSine) );
			seq.Append( gameObject.transform.DOLocalMove (pos, 0.19f).SetEase (Ease.InQuad) );
			seq.OnComplete( ()=>{
				state = PlayerStates.IDLE;
			});

		}

	}

	/// <summary>
	/// Parents the cube to the edge pivot on the side it rolls toward, then turns that pivot 90
	/// degrees so the cube swings over the edge. Rolling right turns z to -90, stored as 270; left
	/// turns z to +90; vy=+1 turns the back pivot x to -90; vy=-1 turns the front pivot x to +90.
	/// </summary>
	void RotateAnimation () {
		if (state == PlayerStates.ROTATE || state == PlayerStates.ROTATE_FOR_SLIP) {

			if (vy == 0) {
				if (vx == 1) {
					targetRotZ = -90f;

					// Puts -90 into the 0..360 range as 270, the same orientation.
					if (targetRotZ < 0) {
						targetRotZ = 360f + targetRotZ;
					}

					cubeTransform.parent = rightTransform;
					rightTransform.DORotate (new Vector3 (0f, 0f, targetRotZ), rotTime, RotateMode.Fast).SetEase(customEasing).OnComplete (()=>{
						PivotRotationComp();
					});

				} else if (vx == -1) {
					targetRotZ = 90f; 

					cubeTransform.parent = leftTransform;
					leftTransform.DORotate (new Vector3 (0f, 0f, targetRotZ), rotTime, RotateMode.Fast).SetEase (customEasing).OnComplete (()=>{
						PivotRotationComp();
					});
				}
			} else if (vx == 0) {

				if (vy == 1) {
					targetRotX = -90f;

					cubeTransform.parent = backTransform;
					backTransform.DORotate (new Vector3 (targetRotX, 0f, 0f), rotTime, RotateMode.Fast).SetEase (customEasing).OnComplete (()=>{
						PivotRotationComp();
					});
				} else if (vy == -1) {
					targetRotX = 90f;

					cubeTransform.parent = fronTransform;
					fronTransform.DORotate (new Vector3 (targetRotX, 0f, 0f), rotTime, RotateMode.Fast).SetEase (customEasing).OnComplete (()=>{
						PivotRotationComp();

					});
				}
			}
		}
	}

	/// <summary>
	/// Runs when a roll tween ends. It reparents the cube back under this object and snaps
	/// everything to the grid cell. It resets each pivot's rotation so the next roll starts from an
	/// unturned pivot, then updates the surfaces' logical directions and applies the landing cell's
	/// effect.
	/// </summary>
	void PivotRotationComp(){

		cubeTransform.parent = gameObject.transform;
		cubeTransform.localPosition = Vector3.zero;

		gameObject.transform.localPosition = new Vector3 (cx + player.OffsetCx, 0.5f, -(cy + player.OffsetCy));

		float offsetX = 0;
		float offsetZ = 0;

		if (inputManager.swipeDirection == SwipeDirection.UpLeft) {
			offsetX += -1.0f;
		}
		if (inputManager.swipeDirection == SwipeDirection.DownRight) {
			offsetX += 1.0f;
		}
		if (inputManager.swipeDirection == SwipeDirection.UpRight) {
			offsetZ += 1.0f;
		}
		if (inputManager.swipeDirection == SwipeDirection.DownLeft) {
			offsetZ += -1.0f;
		}

		foreach (Transform p in player.Pivots) {
			Vector3 pos = p.localPosition;
			pos.x += offsetX;
			pos.z += offsetZ;

			p.localRotation = Quaternion.identity;

		}

		// Updates each surface's logical facing for the roll just made; DoStamping and the
		// same-color check read these directions.
		foreach (CubeSurface s in listSurfaces) {
			s.ChangeDirection (vx, vy);
		}

		// A plain roll ends here. ROTATE_FOR_SLIP is kept so the branch below can tell that a
		// slide should start.
		if (state == PlayerStates.ROTATE) {
			state = PlayerStates.IDLE;
		}

		//------------------
		// ジャンプするかの判定

		bool needCheckNoMoveGameOver = false;

		int cell = StageCellManager.GetCell (cx, cy);

		// After a roll onto a slippery floor, the slide starts only if the next cell holds no
		// block; the player bit and cx, cy move one cell ahead and the SLIP branch of Update
		// blends the position toward it.
		if (state == PlayerStates.ROTATE_FOR_SLIP) {

			int nextCell = StageCellManager.GetCell (cx + vx, cy + vy);
			if ((nextCell & BitFlags.BIT_MASK_CUBE_WITH_VAL) == 0 && (nextCell & BitFlags.BIT_MASK_CUBE_MOVABLE) == 0) {
				StageCellManager.RemoveFlag (cx, cy, BitFlags.BIT_STAGE_PLAYER);
				StageCellManager.AddFlag (cx + vx, cy + vy, BitFlags.BIT_STAGE_PLAYER);
				cx += vx;
				cy += vy;
				slipTime = 0;
				state = PlayerStates.SLIP;
			} else {
				state = PlayerStates.IDLE;
			}
			needCheckNoMoveGameOver = true;
		} else {
			// Exactly one floor effect runs; most of them finish inside their own tweens and run
			// any end-of-move check there. A plain floor with no object only flags the no-move
			// check.
			cell = StageCellManager.GetCell (cx, cy);

			bool isSwitch = false;
			int floorInfo = cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR;
			if (floorInfo == BitFlags.BIT_STAGE_FLOOR_PUDDLE) {
				DoStamping (cell & BitFlags.BIT_MASK_STAGE_FLOOR_COLOR);
			} else if (floorInfo == BitFlags.BIT_STAGE_FLOOR_STICKY) {
				DoStamping (cell & BitFlags.BIT_MASK_STAGE_FLOOR_COLOR);
			} else if (floorInfo == BitFlags.BIT_STAGE_FLOOR_JUMP) {
				DoRotateJumping ();
			} else if (floorInfo == BitFlags.BIT_STAGE_FLOOR_HOLE || floorInfo == BitFlags.BIT_STAGE_FLOOR_HOLE_INF) {
				Debug.Log ("穴に落下");
				DoFallIntoHole ();
			} else if (floorInfo == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE) {
				Debug.Log ("水たまり穴に落下");
				DoFallIntoPuddleHole ();
			} else if (floorInfo == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON) {
				DoJumpHitNeedleDeath ();
			} else if (floorInfo == BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH) {
				isSwitch = true;
			} else if ((cell & BitFlags.BIT_MASK_HI_LAYER_OBJECT) != 0) {

				OnHitObstacleAction ();
				DoJumpHitObstacle (cell);

			} else {
				needCheckNoMoveGameOver = true;
			}

			// Called on every non-slide landing, so rolling off a switch triggers a swap just as
			// rolling onto one does.
			DoSwitchNeedle (isSwitch);
		}

		if (needCheckNoMoveGameOver) {
			CheckNoMoveGameOver ();
		}

	}

	/// <summary>
	/// Ends the game with reason GAMEOVER_NOMOVE when GameManager reports no moves left; it is
	/// called only after a landing has settled.
	/// </summary>
	void CheckNoMoveGameOver(){
		if (Singleton<GameManager>.Instance.CheckLastMoveCountIsZero ()) {
			PersistentSingleton<DataManager>.Instance.GameOverReason = MissionStates.GAMEOVER_NOMOVE;
			Singleton<GameManager>.Instance.OnGameOver ();
		}

	}

	/// <summary>
	/// State becomes JUMP for the whole hop, so no input is taken. The cube rises to 1.4 in 0.08 s
	/// and bounces back to 0.5 in 0.2 s, then the game ends with reason GAMEOVER_NEEDLE.
	/// </summary>
	void DoJumpHitNeedleDeath() {

		AudioPlayer.PlaySe (Const.SE_FILL_HIT_NEEDLE);

		cubeFaceAnim.SetAnimationState (CubeFaceStates.CloseEye);
		state = PlayerStates.JUMP;
		Sequence s = DOTween.Sequence ();
		s.Append (gameObject.transform.DOLocalMoveY (1.4f, 0.08f).SetEase (Ease.OutCirc));
		s.Append (gameObject.transform.DOLocalMoveY (0.5f, 0.2f).SetEase (Ease.OutBounce).OnComplete(()=>{
			PersistentSingleton<DataManager>.Instance.GameOverReason = MissionStates.GAMEOVER_NEEDLE;
			Singleton<GameManager>.Instance.OnGameOver();
		} ) );

	}

	/// <summary>
	/// Acts only when the switch state changes. Rolling from a normal cell onto a switch does a
	/// hop, then sets IDLE, runs the no-move check and swaps the needles. The next roll off it
	/// swaps again at once. Two switch cells in a row cause no second swap.
	/// </summary>
	void DoSwitchNeedle(bool bSwitch){

		if (isOnSwitch != bSwitch) {
			if (bSwitch) {
				AudioPlayer.PlaySe (Const.SE_FILL_HIT_SWITCH);
				state = PlayerStates.JUMP;
				Sequence s = DOTween.Sequence ();
				s.Append (gameObject.transform.DOLocalMoveY (1.4f, 0.08f).SetEase (Ease.OutCirc));
				s.Append (gameObject.transform.DOLocalMoveY (0.5f, 0.2f).SetEase (Ease.OutBounce).OnComplete(()=>{
					state = PlayerStates.IDLE;
					CheckNoMoveGameOver();
					Singleton<LevelManager>.Instance.SwapStageNeedle();
				} ) );
			} else {
				AudioPlayer.PlaySe (Const.SE_FILL_HIT_SWITCH);
				CheckNoMoveGameOver();
				Singleton<LevelManager>.Instance.SwapStageNeedle();
			}
		}

		isOnSwitch = bSwitch;

	}

	/// <summary>
	/// A poison mushroom ends the game after the hop, calling FillColorTween(19) on every surface
	/// first. A plain mushroom calls GUIManager.OnHitMashroom instead of the no-move check. Any
	/// other object just returns to IDLE and runs the check.
	/// </summary>
	void DoJumpHitObstacle ( int cellBinary) {

		bool isPoisonDeath = false;
		int obs = cellBinary & BitFlags.BIT_MASK_HI_LAYER_OBJECT;

		if (obs == BitFlags.BIT_STAGE_OBJECT_MASHROOM_POISON) {
			isPoisonDeath = true;
			AudioPlayer.PlaySe (Const.SE_FILL_HIT_POISON);
		} else {
			AudioPlayer.PlaySe (Const.SE_FILL_HIT_OBJECT);
		}

		bool isAddMove5 = false;
		if (obs == BitFlags.BIT_STAGE_OBJECT_MASHROOM) {
			isAddMove5 = true;
		}


		state = PlayerStates.JUMP;
		Sequence s = DOTween.Sequence ();
		s.Append (gameObject.transform.DOLocalMoveY (1.3f, 0.11f).SetEase (Ease.OutSine));
		s.Append (gameObject.transform.DOLocalMoveY (0.5f, 0.05f).SetEase (Ease.InQuart).OnComplete(()=>{
			if (isPoisonDeath) {
				foreach(CubeSurface sur in listSurfaces){
					sur.FillColorTween (19);
				}

				PersistentSingleton<DataManager>.Instance.GameOverReason = MissionStates.GAMEOVER_POISON;
				Singleton<GameManager>.Instance.OnGameOver();
			} else {
				state = PlayerStates.IDLE;
				if (isAddMove5) {
					Singleton<GUIManager>.Instance.OnHitMashroom ();
				} else {
					CheckNoMoveGameOver();
				}
			}
		} ) );

	}

	/// <summary>
	/// State PAUSE blocks input while the cube sinks to y=-0.495 over 1 s after a 0.2 s delay, then
	/// the game ends with reason GAMEOVER_HOLE.
	/// </summary>
	void DoFallIntoHole(){

		state = PlayerStates.PAUSE;
		Sequence s = DOTween.Sequence ();
		s.Append (gameObject.transform.DOLocalMoveY (-0.495f, 1.0f).SetDelay(0.2f));
		s.OnComplete(()=>{
			PersistentSingleton<DataManager>.Instance.GameOverReason = MissionStates.GAMEOVER_HOLE;
			Singleton<GameManager>.Instance.OnGameOver();
		});

	}
	/// <summary>
	/// Same sink as DoFallIntoHole; only the game-over reason differs.
	/// </summary>
	void DoFallIntoPuddleHole(){

		state = PlayerStates.PAUSE;
		Sequence s = DOTween.Sequence ();
		s.Append (gameObject.transform.DOLocalMoveY (-0.495f, 1.0f).SetDelay(0.2f));
		s.OnComplete(()=>{
			PersistentSingleton<DataManager>.Instance.GameOverReason = MissionStates.GAMEOVER_PUDDLEHOLE;
			Singleton<GameManager>.Instance.OnGameOver();
		});

	}

	/// <summary>
	/// Paints the surface currently facing DOWN with the floor color, skipping it if it already
	/// matches.
	/// </summary>
	void DoStamping(int colorBinary){
		foreach (CubeSurface sur in listSurfaces) {
			if (sur.directon == SurfaceDirection.DOWN) {
				if (colorBinary != sur.colorBinary) {
					sur.FillColor (colorBinary);
				}
			}
		}

		bool isStickeyAction = false;
		int cell = StageCellManager.GetCell (cx, cy);
		// A sticky floor is turned into a normal floor in the grid, so it stamps only once; a
		// puddle keeps its flag and stamps on every landing.
		if ((cell & BitFlags.BIT_MASK_HI_LAYER_STAGE_FLOOR) == BitFlags.BIT_STAGE_FLOOR_STICKY ) {
			isStickeyAction = true;
			StageCellManager.RemoveFlag (cx, cy, BitFlags.BIT_STAGE_FLOOR_STICKY);
			StageCellManager.AddFlag (cx, cy, BitFlags.BIT_STAGE_FLOOR_NORMAL);

		}

		// Evaluated before the hop, on the colors just painted; the result is acted on only when
		// the hop lands.
		MissionStates ms = MissionManager.CheckFillCount (listSurfaces);

		state = PlayerStates.JUMP;
		Sequence s = DOTween.Sequence ();
		s.Append (gameObject.transform.DOLocalMoveY (1.3f, 0.11f).SetEase (Ease.OutSine));
		s.Append (gameObject.transform.DOLocalMoveY (0.5f, 0.05f).SetEase (Ease.InQuart).OnComplete(()=>{
			Debug.Log("isStickeyAction = "+isStickeyAction);
			if (isStickeyAction) {
				OnHitStickyFloorAction ();
			}
			if (isStickeyAction) {
				AudioPlayer.PlaySe (Const.SE_FILL_FLOOR_STICKY);
			} else {
				AudioPlayer.PlaySe (Const.SE_FILL_FLOOR_PUDDLE);
			}
				
			// CLEAR sets PAUSE before notifying GameManager, so no further roll is accepted.
			if (ms == MissionStates.CLEAR) {
				state = PlayerStates.PAUSE;
				Singleton<GameManager>.Instance.OnGameClear ();
			} else if (ms == MissionStates.GAMEOVER_STACK) {
				PersistentSingleton<DataManager>.Instance.GameOverReason = MissionStates.GAMEOVER_STACK;
				Singleton<GameManager>.Instance.OnGameOver ();
			} else {
				state = PlayerStates.IDLE;
				CheckNoMoveGameOver();
			}

			// The pooled particle is placed at the cube's position at landing time, with no
			// rotation.
			Vector3 pos = gameObject.transform.localPosition;
			Quaternion rot = Quaternion.Euler(0f, 0f, 0f);
			PuddleParticleObject part = PuddleParticleObject.Pool.GetObject ();
			part.Emit (colorBinary);
			GameObject obj = part.gameObject;
			obj.transform.localPosition = pos;
			obj.transform.rotation = rot;

		} ) );

		// Set as soon as the hop starts, not when it lands.
		cubeFaceAnim.SetAnimationState (CubeFaceStates.OpenEye);
	}

	/// <summary>
	/// Hops to 1.8, turns the whole object to y=-90 over 0.2 s, and lands on 0.5 before settling.
	/// </summary>
	void DoRotateJumping() {
		state = PlayerStates.JUMP;
		Sequence s = DOTween.Sequence ();
		s.Append (gameObject.transform.DOLocalMoveY (1.8f, 0.12f).SetEase (Ease.OutCirc));
		Quaternion q = Quaternion.Euler(0f, -90f, 0f);
		s.Append( gameObject.transform.DORotateQuaternion (q, 0.2f).SetEase (Ease.OutCirc) );

		s.Append (gameObject.transform.DOLocalMoveY (0.5f, 0.16f).SetEase (Ease.OutBounce).OnComplete(()=>{
			state = PlayerStates.IDLE;

			Vector3 pos = FaceAnimGo.transform.localPosition;
			Quaternion quat = FaceAnimGo.transform.localRotation;

			GameObject go = new GameObject ("tmp");
			// Setting Transform.parent keeps the world pose. Routing FaceAnimGo through a
			// temporary root object therefore preserves its world orientation while this object's
			// rotation is reset to identity.
			FaceAnimGo.transform.parent = go.transform;

			gameObject.transform.localRotation = Quaternion.identity;

			FaceAnimGo.transform.parent = surfaces.transform;
			Destroy (go);

			// Resetting the rotation undoes the quarter turn visually; OffsetSurfaces moves the
			// side surfaces one slot to match, and the check follows after.
			OffsetSurfaces ();

			CheckNoMoveGameOver();

		} ) );

		cubeFaceAnim.SetAnimationState (CubeFaceStates.OpenEye);
	}

	/// <summary>
	/// Cycles the four side surfaces one slot (FRONT to LEFT, LEFT to BACK, BACK to RIGHT, RIGHT to
	/// FRONT), moving both pose and direction label. UP and DOWN are untouched. Poses are read in a
	/// first pass so no surface copies a slot that has already moved.
	/// </summary>
	void OffsetSurfaces(){

		Vector3 frontPos = Vector3.zero;
		Quaternion frontRot = Quaternion.identity;
		Vector3 leftPos = Vector3.zero;
		Quaternion leftRot = Quaternion.identity;
		Vector3 backPos = Vector3.zero;
		Quaternion backRot = Quaternion.identity;
		Vector3 rightPos = Vector3.zero;
		Quaternion rightRot = Quaternion.identity;

		foreach (CubeSurface s in listSurfaces) {
			if (s.directon == SurfaceDirection.FRONT) {
				frontPos = s.transform.localPosition;
				frontRot = s.transform.localRotation;
			}

			if (s.directon == SurfaceDirection.LEFT) {
				leftPos = s.transform.localPosition;
				leftRot = s.transform.localRotation;

			}

			if (s.directon == SurfaceDirection.BACK) {
				backPos = s.transform.localPosition;
				backRot = s.transform.localRotation;

			}

			if (s.directon == SurfaceDirection.RIGHT) {
				rightPos = s.transform.localPosition;
				rightRot = s.transform.localRotation;

			}


		}

		foreach (CubeSurface s in listSurfaces) {
			if (s.directon == SurfaceDirection.FRONT) { 
				s.transform.localPosition = leftPos;
				s.transform.localRotation = leftRot;
				s.directon = SurfaceDirection.LEFT;

				// Without continue, a surface just relabelled LEFT would match the LEFT test below
				// in the same iteration and move twice.
				continue;
			}

			if (s.directon == SurfaceDirection.LEFT) {
				s.transform.localPosition = backPos;
				s.transform.localRotation = backRot;
				s.directon = SurfaceDirection.BACK;

				continue;
			}

			if (s.directon == SurfaceDirection.BACK) {
				s.transform.localPosition = rightPos;
				s.transform.localRotation = rightRot;
				s.directon = SurfaceDirection.RIGHT;

				continue;
			}

			if (s.directon == SurfaceDirection.RIGHT) {
				s.transform.localPosition = frontPos;
				s.transform.localRotation = frontRot;
				s.directon = SurfaceDirection.FRONT;

				continue;
			}

		}
	}

	/// <summary>
	/// Unrotates the face meshes one axis at a time: x, then y, then z. Each step runs only if that
	/// Euler angle is over 10; eulerAngles are in 0..360, so 350 also counts. The surfaces' logical
	/// directions switch to front immediately, before the tween plays.
	/// </summary>
	public void FaceFront(System.Action onCompAction = null){

		state = PlayerStates.PAUSE;

		Vector3 rot = surfaces.transform.localRotation.eulerAngles;

		Sequence seq = DOTween.Sequence ();

		if (System.Math.Abs (rot.x) > 10) {
			Vector3 faceRotX = new Vector3 (0, rot.y, rot.z);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.43f).SetEase (Ease.OutBack));
		}

		if (System.Math.Abs (rot.y) > 10) {
			Vector3 faceRotX = new Vector3 (0, 0, rot.z);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.43f).SetEase (Ease.OutBack));
		}

		if (System.Math.Abs (rot.z) > 10) {
			Vector3 faceRotZ = new Vector3 (0, 0, 0);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotZ, 0.45f).SetEase (Ease.OutBack));
		}


		seq.OnComplete (()=>{
			if(onCompAction != null){
				onCompAction();
			} 
		});

		foreach (CubeSurface s in listSurfaces) {
			s.FaceFrontDirection ();
		}

	}

	/// <summary>
	/// True only when all three Euler angles are within 0.1 of zero.
	/// </summary>
	public bool IsFaceFront(){

		Vector3 rot = surfaces.transform.localRotation.eulerAngles;

		if( Mathf.Abs( rot.x ) < 0.1f &&
			Mathf.Abs( rot.y ) < 0.1f &&
			Mathf.Abs( rot.z ) < 0.1f){

			return true;
		}

		return false;
	}

	/// <summary>
	/// Flattens x and z like FaceFront, then always turns to y=90. Unlike FaceFront it leaves the
	/// state unchanged and takes no callback. FaceLeft and FaceBack follow the same pattern with
	/// -90 and -180.
	/// </summary>
	public void FaceRight(){
		Vector3 rot = surfaces.transform.localRotation.eulerAngles;

		Sequence seq = DOTween.Sequence ();

		//-------------------------

		if (System.Math.Abs (rot.x) > 10) {
			Vector3 faceRotX = new Vector3 (0, rot.y, rot.z);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.3f).SetEase (Ease.OutBack));
		}

		if (System.Math.Abs (rot.z) > 10) {
			Vector3 faceRotZ = new Vector3 (0, 0, 0);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotZ, 0.3f).SetEase (Ease.OutBack));
		}


		//-------------------------

		Vector3 faceRotY = new Vector3 (0, 90, 0);
		seq.Append (surfaces.transform.DOLocalRotate (faceRotY, 0.3f).SetEase (Ease.OutBack));


		foreach (CubeSurface s in listSurfaces) {
			s.FaceRightDirection ();
		}
	}

	public void FaceLeft(){
		Vector3 rot = surfaces.transform.localRotation.eulerAngles;

		Sequence seq = DOTween.Sequence ();

		//-------------------------

		if (System.Math.Abs (rot.x) > 10) {
			Vector3 faceRotX = new Vector3 (0, rot.y, rot.z);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.3f).SetEase (Ease.OutBack));
		}

		if (System.Math.Abs (rot.z) > 10) {
			Vector3 faceRotZ = new Vector3 (0, 0, 0);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotZ, 0.3f).SetEase (Ease.OutBack));
		}


		//-------------------------

		Vector3 faceRotY = new Vector3 (0, -90, 0);
		seq.Append (surfaces.transform.DOLocalRotate (faceRotY, 0.3f).SetEase (Ease.OutBack));

		foreach (CubeSurface s in listSurfaces) {
			s.FaceLeftDirection ();
		}
	}

	public void FaceBack(){
		Vector3 rot = surfaces.transform.localRotation.eulerAngles;

		Sequence seq = DOTween.Sequence ();

		//-------------------------

		if (System.Math.Abs (rot.x) > 10) {
			Vector3 faceRotX = new Vector3 (0, rot.y, rot.z);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.3f).SetEase (Ease.OutBack));
		}

		if (System.Math.Abs (rot.z) > 10) {
			Vector3 faceRotZ = new Vector3 (0, 0, 0);
			seq.Append (surfaces.transform.DOLocalRotate (faceRotZ, 0.3f).SetEase (Ease.OutBack));
		}


		//-------------------------

		Vector3 faceRotY = new Vector3 (0, -180, 0);
		seq.Append (surfaces.transform.DOLocalRotate (faceRotY, 0.3f).SetEase (Ease.OutBack));

		foreach (CubeSurface s in listSurfaces) {
			s.FaceBackDirection ();
		}
	}

	/// <summary>
	/// Sets DEAD, then reads the current directions of surface ids 0 and 4, which start as FRONT
	/// and UP if those ids are absent. Id 0's direction picks DeadFaceRot and id 4's picks
	/// DeadFaceRotId. For example, id 0 RIGHT and id 4 BACK give (90,0,0) and 0. For UP,
	/// DeadFaceRot keeps its previous value, and pairs not listed keep the previous id.
	/// </summary>
	public void ReadyForGameOver(){

		Debug.Log ("ReadyForGameOver");

		state = PlayerStates.DEAD;

		SurfaceDirection frontDir = SurfaceDirection.FRONT;
		SurfaceDirection upDir = SurfaceDirection.UP;



		foreach (CubeSurface s in listSurfaces) {
			if (s.myId == 0) {
				frontDir = s.directon;
			}
			if (s.myId == 4) {
				upDir = s.directon;
			}
		}

		if (frontDir == SurfaceDirection.UP) {

			if (upDir == SurfaceDirection.BACK) {
				DeadFaceRotId = 0;
			} else if (upDir == SurfaceDirection.LEFT) {
				DeadFaceRotId = 1;
			} else if (upDir == SurfaceDirection.FRONT) {
				DeadFaceRotId = 2;
			} else if (upDir == SurfaceDirection.RIGHT) {
				DeadFaceRotId = 3;
			}

		} else if (frontDir == SurfaceDirection.FRONT) {
			
			DeadFaceRot = new Vector3 (0, 0, 90);

			if (upDir == SurfaceDirection.UP) {
				DeadFaceRotId = 0;
			} else if (upDir == SurfaceDirection.RIGHT) {
				DeadFaceRotId = 3;
			} else if (upDir == SurfaceDirection.DOWN) {
				DeadFaceRotId = 2;
			} else if (upDir == SurfaceDirection.LEFT) {
				DeadFaceRotId = 1;
			}

		} else if (frontDir == SurfaceDirection.RIGHT) {
			
			DeadFaceRot = new Vector3 (90, 0, 0);

			if (upDir == SurfaceDirection.UP) {
				DeadFaceRotId = 1;
			} else if (upDir == SurfaceDirection.BACK) {
				DeadFaceRotId = 0;
			} else if (upDir == SurfaceDirection.DOWN) {
				DeadFaceRotId = 3;
			} else if (upDir == SurfaceDirection.FRONT) {
				DeadFaceRotId = 2;
			}


		} else if (frontDir == SurfaceDirection.LEFT) {

			DeadFaceRot = new Vector3 (-90, 0, 0);

			if (upDir == SurfaceDirection.UP) {
				DeadFaceRotId = 3;
			} else if (upDir == SurfaceDirection.FRONT) {
				DeadFaceRotId = 2;
			} else if (upDir == SurfaceDirection.DOWN) {
				DeadFaceRotId = 1;
			} else if (upDir == SurfaceDirection.BACK) {
				DeadFaceRotId = 0;
			}


		} else if (frontDir == SurfaceDirection.BACK) {

			DeadFaceRot = new Vector3 (0, 0, -90);

			if (upDir == SurfaceDirection.UP) {
				DeadFaceRotId = 2;
			} else if (upDir == SurfaceDirection.LEFT) {
				DeadFaceRotId = 1;
			} else if (upDir == SurfaceDirection.DOWN) {
				DeadFaceRotId = 0;
			} else if (upDir == SurfaceDirection.RIGHT) {
				DeadFaceRotId = 3;
			}
				

		} else if (frontDir == SurfaceDirection.DOWN) {
			DeadFaceRot = new Vector3 (0, 0, 180);

			if (upDir == SurfaceDirection.FRONT) {
				DeadFaceRotId = 0;
			} else if (upDir == SurfaceDirection.LEFT) {
				DeadFaceRotId = 1;
			} else if (upDir == SurfaceDirection.BACK) {
				DeadFaceRotId = 2;
			} else if (upDir == SurfaceDirection.RIGHT) {
				DeadFaceRotId = 3;
			}
		}

	}

	/// <summary>
	/// Uses the DeadFaceRot chosen by ReadyForGameOver. It turns the object there in 0.5 s, then
	/// sinks it to -0.495 over 1 s after a 0.2 s delay, and calls the callback at the end.
	/// </summary>
	public void FaceUpForGameOver(System.Action onCompAction = null){
		Sequence s1 = DOTween.Sequence ();
		s1.Append (gameObject.transform.DOLocalRotate(DeadFaceRot, 0.5f).SetEase (Ease.OutBack));
		s1.Append (gameObject.transform.DOLocalMoveY (-0.495f, 1.0f).SetDelay(0.2f));

		s1.OnComplete (()=>{
			if(onCompAction != null){
				onCompAction();
			}
		});
	}

	/// <summary>
	/// Like FaceFront but ends at z=90. When both x and y need flattening, those two steps take
	/// 0.14 s without OutBack; the final turn to (0,0,90) always runs.
	/// </summary>
	public void FaceFrontUp(){
		bool isDoubleXZRot = false;
		bool isDoubleRot = false;
		Vector3 rot = surfaces.transform.localRotation.eulerAngles;
		if (System.Math.Abs (rot.x) > 10) {
			isDoubleXZRot = true;
		}
		if (System.Math.Abs (rot.y) > 10) {
			isDoubleRot = true;
		}


		Sequence s = DOTween.Sequence ();
		if (System.Math.Abs (rot.x) > 10) {
			Vector3 faceRotX = new Vector3 (0, rot.y, rot.z);
			if (isDoubleRot) {
				s.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.14f));
			} else {
				s.Append (surfaces.transform.DOLocalRotate (faceRotX, 0.3f).SetEase (Ease.OutBack));
			}
		}

		if (System.Math.Abs (rot.y) > 10) {

			Vector3 faceRotZ = new Vector3 (0, 0, rot.z);
			if (isDoubleXZRot) {
				s.Append (surfaces.transform.DOLocalRotate (faceRotZ, 0.14f));
			} else {
				s.Append (surfaces.transform.DOLocalRotate (faceRotZ, 0.3f).SetEase (Ease.OutBack));
			}
		}

		Vector3 faceRotX2 = new Vector3 (0, 0, 90);
		s.Append (surfaces.transform.DOLocalRotate (faceRotX2, 0.3f).SetEase (Ease.OutBack));

		foreach (CubeSurface s2 in listSurfaces) {
			s2.FaceFrontUpDirection ();
		}
	}
		
	/// <summary>
	/// Finds the first surface that would face DOWN after a roll by vx, vy and compares its color
	/// with the target. The loop stops at that surface, so false means either a different color or
	/// no surface found.
	/// </summary>
	private bool CheckNextDownSurfaceColorWithTargetColorBinary(int targetColBinary){
		

		foreach (CubeSurface s in listSurfaces) {
			if (s.GetNextSurfaceDirection (vx, vy) == SurfaceDirection.DOWN) {
				if (targetColBinary == s.colorBinary) {
					return true;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Same grid-to-local mapping as the slide; for example cx=2, OffsetCx=-3, cy=1, OffsetCy=-2
	/// gives (-1, 0.5, 1).
	/// </summary>
	private Vector3 CalcMoveTargetPos(){
		Vector3 pos = new Vector3 (cx + player.OffsetCx, 0.5f, -(cy + player.OffsetCy));
		return pos;
	}
}
