/*
 * Pooled stage-select map tile. It decodes a packed int into a stage id, a path sprite and
 * start/goal markers, then colors its two sprite renderers from the saved stage and path state.
 * Init decodes the value and colors once; Renew and InitScale recolor from the stored fieldBinary
 * and StageId, so Init must run first. Shrink animates the tile away, and InitScale resets its
 * scale and reassigns the path colors.
 */
using UnityEngine;
using MoreMountains.Tools;
using DG.Tweening;

public class StageSelectTileObject : PoolObject
{
	/// <summary>
	/// Shared pool for all tiles; it starts null and nothing in this class assigns it.
	/// </summary>
	public static PoolManager<StageSelectTileObject> Pool = null;
    public SpriteRenderer PathRenderer;
    public SpriteRenderer StateRenderer;
    public Sprite path0;
    public Sprite path1;
    public Sprite path2;
    public Sprite path3;
    public Sprite path4;
    public Sprite path5;
    //2つはアンカーパーツ部分。通常のパス部分は、エディタで張り付けたスプライトで対応。
    public Sprite anchorStateSp;
    public Sprite anchorPathSp;

	/// <summary>
	/// Packed tile value: bits 16 and up hold the stage id, bits 12–15 the path code, and BitFlags
	/// masks mark start, goal and stage tiles.
	/// </summary>
	[SerializeField] private int fieldBinary;
	[SerializeField] private int StageId;

	public int GetStageId(){
		return StageId;
	}

	public void Init(int fBinary){
		fieldBinary = fBinary;
		// Start, goal and empty tiles later override this id with -1, which every coloring step
		// treats as having no stage.
		StageId = fBinary >> 16;
		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
			StateRenderer.sprite = anchorStateSp;
			StateRenderer.color = FillColors.StageStateClearedColor;
			PathRenderer.sprite = anchorPathSp;
			PathRenderer.color = FillColors.StageStateClearedColor;
			name = "Born";
			StageId = -1;
		}
		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
			StateRenderer.sprite = anchorStateSp;
			PathRenderer.sprite = anchorPathSp;
			Quaternion quaternion = Quaternion.Euler(0.0f, 0.0f, -180.0f);
			PathRenderer.gameObject.transform.localRotation = quaternion;
			name = "Goal";
			StageId = -1;
			StateRenderer.color = Color.white;
			PathRenderer.color = Color.white;

			//最後まで行っていれば色を付ける
			if(StageDataManager.GetClearedStageId() == Const.NUM_STAGES - 1){
				StateRenderer.color = FillColors.StageStateClearedColor;
				PathRenderer.color = FillColors.StageStateClearedColor;
			}
		}

		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0){
			//パス管理。
			int pathValues = fieldBinary & 0xF000;
			// For example, bits 12–15 holding 2 give pathCode 2 and sprite path1; code 0 or codes
			// 7–15 leave the current sprite unchanged.
			int pathCode = pathValues >> 12;
			if(pathCode == 1){
				PathRenderer.sprite = path0;
			}else if(pathCode == 2){
				PathRenderer.sprite = path1;
			}else if(pathCode == 3){
				PathRenderer.sprite = path2;
			}else if(pathCode == 4){
				PathRenderer.sprite = path3;
			}else if(pathCode == 5){
				PathRenderer.sprite = path4;
			}else if(pathCode == 6){
				PathRenderer.sprite = path5;
			}
		}

		//なにもないところは、ステージＩＤを-1に正規化。
		if(fieldBinary == BitFlags.BIT_PATH_STATE_NONE){
			// Because this compares for equality, only a value exactly equal to
			// BIT_PATH_STATE_NONE is cleared; the clear color hides both renderers.
			StageId = -1;
			PathRenderer.color = Color.clear;
			StateRenderer.color = Color.clear;
		}

		//ここでパスと、ステージの状態によって色を決める。
		if(StageId > -1){
			// Locked takes priority over cleared, and cleared over playable; a state with none of
			// these bits keeps the colors already set.
			int stageState = StageDataManager.GetStageStateCell(StageId);
			if((stageState & BitFlags.BIT_STAGE_STATE_LOCKED) != 0){
				StateRenderer.color = FillColors.StageStateLockColor;
				PathRenderer.color = FillColors.StageStateLockColor;
			}else if((stageState & BitFlags.BIT_STAGE_STATE_CLEARED) != 0){
				StateRenderer.color = FillColors.StageStateClearedColor;
				PathRenderer.color = FillColors.StageStateClearedColor;
			}else if((stageState & BitFlags.BIT_STAGE_STATE_PLAYABLE) != 0){
				StateRenderer.color = FillColors.StageStatePlayableColor;
				PathRenderer.color = FillColors.StageStatePlayableColor;
			}

			int pathState = PathDataHelper.GetPathStateFromStageId(StageId);
			//NGの場合には、白で表示する。Playable や Closed もここで色が変わるよ。
			if((pathState & BitFlags.BIT_PATH_STATE_MOVABLE) == 0){
				StateRenderer.color = Color.white;
				PathRenderer.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Repeats Init's coloring from the stored fields. Afterwards it forces start tiles to the
	/// cleared color and sets the goal to the cleared color or back to white.
	/// </summary>
	public void Renew(){
		//ここでパスと、ステージの状態によって色を決める。
		if(StageId > -1){
			int stageState = StageDataManager.GetStageStateCell(StageId);
			if((stageState & BitFlags.BIT_STAGE_STATE_LOCKED) != 0){
				StateRenderer.color = FillColors.StageStateLockColor;
				PathRenderer.color = FillColors.StageStateLockColor;
			}else if((stageState & BitFlags.BIT_STAGE_STATE_CLEARED) != 0){
				StateRenderer.color = FillColors.StageStateClearedColor;
				PathRenderer.color = FillColors.StageStateClearedColor;
			}else if((stageState & BitFlags.BIT_STAGE_STATE_PLAYABLE) != 0){
				StateRenderer.color = FillColors.StageStatePlayableColor;
				PathRenderer.color = FillColors.StageStatePlayableColor;
			}

			int pathState = PathDataHelper.GetPathStateFromStageId(StageId);
			//NGの場合には、白で表示する。Playable や Closed もここで色が変わるよ。
			if((pathState & BitFlags.BIT_PATH_STATE_MOVABLE) == 0){
				StateRenderer.color = Color.white;
				PathRenderer.color = Color.white;
			}
		}

		//最初のステージは必ずクリア扱いなので
		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
			StateRenderer.color = FillColors.StageStateClearedColor;
			PathRenderer.color = FillColors.StageStateClearedColor;
		}

		//最後のステージは、まだクリアしていなければ準備中扱いでよい
		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
			//最後まで行っていれば色を付ける
			if(StageDataManager.GetClearedStageId() == Const.NUM_STAGES - 1){
				StateRenderer.color = FillColors.StageStateClearedColor;
				PathRenderer.color = FillColors.StageStateClearedColor;
			}else{
				StateRenderer.color = Color.white;
				PathRenderer.color = Color.white;
			}
		}
	}

	public void Shrink(int delayIndex){
		// Staggered shrink: delayIndex 3 waits 0.3 s, then scales to 0 over 0.3 s. The path fade
		// has no delay and takes 0.2 s.
		float delayTime = (float)delayIndex * 0.1f;
		StateRenderer.gameObject.transform.DOScale(0.0f, 0.3f).SetDelay(delayTime);
		PathRenderer.DOFade(0.0f, 0.2f);
	}

	public void InitScale(){
		StateRenderer.gameObject.transform.localScale = new Vector3(0.56f, 0.56f, 0.56f);
		if(StageId > -1){
			int stageState = StageDataManager.GetStageStateCell(StageId);
			if((stageState & BitFlags.BIT_STAGE_STATE_LOCKED) != 0){
				// These branches set only the path color, which also restores the alpha that
				// Shrink faded out; the state color is left as it was.
				PathRenderer.color = FillColors.StageStateLockColor;
			}else if((stageState & BitFlags.BIT_STAGE_STATE_CLEARED) != 0){
				PathRenderer.color = FillColors.StageStateClearedColor;
			}else if((stageState & BitFlags.BIT_STAGE_STATE_PLAYABLE) != 0){
				PathRenderer.color = FillColors.StageStatePlayableColor;
			}

			int pathState = PathDataHelper.GetPathStateFromStageId(StageId);
			//NGの場合には、白で表示する。Playable や Closed もここで色が変わるよ。
			if((pathState & BitFlags.BIT_PATH_STATE_MOVABLE) == 0){
				StateRenderer.color = Color.white;
				PathRenderer.color = Color.white;
			}
		}

		//最初のステージは必ずクリア扱いなので
		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
			StateRenderer.color = FillColors.StageStateClearedColor;
			PathRenderer.color = FillColors.StageStateClearedColor;
		}
		if((fieldBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
			// Unlike Renew, this leaves the goal's state color untouched.
			PathRenderer.color = StageDataManager.GetClearedStageId() == Const.NUM_STAGES - 1 ? FillColors.StageStateClearedColor : Color.white;
		}
	}
}
