/*
 * Turns the stage-select field grid into per-path-step state words and tracks which monolith
 * currently blocks progress. InitPathFiled walks the path steps in order and packs each stage id
 * with start, goal and monolith flags. It stores the result both in a list indexed by path step
 * and in a grid indexed by field coordinates. RenewPathState then uses the cleared stage from
 * StageDataManager to pick the blocking monolith, mark it MONOLITH_ON, mark every earlier step
 * MOVABLE and rewrite the grid. The stage-id lookups scan the list linearly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.SceneManagement;
using System.Linq;
using MoreMountains.Tools;
using UnityEngine.UI;
using DG.Tweening;

public static class PathDataHelper {
	/// <summary>
	/// Holds the same state words as listPathState, laid out by field coordinates [y][x]. Cells
	/// that are not on the path stay 0.
	/// </summary>
	private static int[][] pathStateCell = null;

	/// <summary>
	/// One state word per path step: the stage id shifted left 8, plus BIT_PATH_STATE flags.
	/// </summary>
	private static List<int> listPathState;
	private static List<Vector2> listMonolithPath; // モノリスの数だけ要素がある MonolithPath

	private static int limitX;
	private static int limitY;


	/// <summary>
	/// Path index of the first monolith more than one step past the cleared stage, or -1 when there
	/// is none. RenewPathState sets it.
	/// </summary>
	private static int monolithOnPathIndex;
	public	static int GetMonolithOnPathIndex(){ return monolithOnPathIndex; } // 次になにもない場合は -1

	/// <summary>
	/// Zero-based position of that monolith in listMonolithPath. Once the last stage is cleared it
	/// equals listMonolithPath.Count.
	/// </summary>
	private static int monolithIndex;
	public	static int GetMonolithIndex(){ return monolithIndex; }

	/// <summary>
	/// Written by HowFarIsMonolith. It is true only when the monolith is exactly one path step from
	/// the cleared stage and a cleared stage exists.
	/// </summary>
	public static bool IsNextMonolith;


	/// <summary>
	/// Coordinates outside the field return 0 instead of throwing.
	/// </summary>
	public static int GetPathCell( int x, int y ){
		if( 0 <= x && x < limitX && 0 <= y && y < limitY ){
			return pathStateCell[ y ][ x ];
		}else{
			return 0;
		}
	}
		
	/// <summary>
	/// Requires StageSelectCellManager.InitField and InitPathIndices to have run, because it reads
	/// their limits and cells. Both collections are rebuilt from scratch.
	/// </summary>
	public static void InitPathFiled() {
		limitX = StageSelectCellManager.FieldLimitX;
		limitY = StageSelectCellManager.FieldLimitY;

		// パスの2次元配列を作成
		pathStateCell = new int[ limitY ][];
		for( int i=0; i<limitY; ++i ){
			pathStateCell[ i ] = new int[ limitX ];
		}
			
		// パスのステージごとのステータス計算
		listPathState = new List<int>();
		listMonolithPath = new List<Vector2>();

		// ステージを１つずつ処理
		int numPath = StageSelectCellManager.PathLimitY;
		for( int i=0; i<numPath; ++i ) {
			// indicesCell からパスの 0 から numPath-1 までを計算
			Vector2 fieldIndex = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex( i ); // pathIndices から fieldIndex を求める

			// バスの情報を取得
			int field = StageSelectCellManager.GetFiledCell ( (int)fieldIndex.x, (int)fieldIndex.y );
			if( field == 0 ){
				Debug.LogWarning( "ここは通り得ない" );
				// A path step on an empty field cell is skipped, so listPathState then holds fewer
				// entries than PathLimitY.
				continue;
			}

			// IDを取得
			int stageId = field >> 16;
			int pathInfo = ( stageId << 8 );

			// 通れる
			pathInfo |= BitFlags.BIT_PATH_STATE_EXIST;

			// フィールド情報: BIT_TOOL_STAGESELECT_～ からパスの状態情報area_info: BIT_PATH_STATE_～へ変換
			if( ( field & BitFlags.BIT_TOOL_STAGESELECT_START ) != 0 ) {//スタート
				pathInfo |= BitFlags.BIT_PATH_STATE_START;
			}
			if( ( field & BitFlags.BIT_TOOL_STAGESELECT_GOAL ) != 0 ) { //ゴール
				pathInfo |= BitFlags.BIT_PATH_STATE_GOAL;
			}
			// モノリスあり
			if( ( field & BitFlags.BIT_TOOL_STAGESELECT_MONOLITH ) != 0 ) {
				pathInfo |= BitFlags.BIT_PATH_STATE_MONOLITH;
				listMonolithPath.Add ( new Vector2 ( (int)fieldIndex.x, (int)fieldIndex.y ) );
			}

			// パスの状態へ保存のため情報を格納
			pathStateCell[ (int)fieldIndex.y ][ (int)fieldIndex.x ] = pathInfo;
			listPathState.Add( pathInfo );
		}
		RenewPathState();

		Debug.Log ( "すべてのモノリスの数は listMonolithPath.Count = " + listMonolithPath.Count );
	}

	public static void RenewPathState() {
		// HowFarIsMonolith reads monolithOnPathIndex before this method recomputes it, so
		// IsNextMonolith reflects the value left by the previous pass.
		HowFarIsMonolith ();

		int clearStageId = StageDataManager.GetClearedStageId ();
		int clearPathIndex = GetPathIndexFromStageId ( clearStageId );

		Debug.LogFormat ( "<color=yellow># RenewPathState clearedStageId = {0}</color>", clearStageId );
		Debug.LogFormat ( "<color=yellow># RenewPathState targetPathIndex = {0}</color>", clearPathIndex );
		Debug.LogFormat ( "<color=yellow># RenewPathState listPathState.Count = {0}</color>", listPathState.Count );

		// Example: cleared stage at path index 3, monoliths at indices 2 and 7. Index 2 is counted
		// but is not past 4; index 7 is counted and chosen. The result is monolithOnPathIndex 7
		// and monolithIndex 1.
		int monolithCount = 0;
		monolithOnPathIndex = -1;
		for (int i=0; i<listPathState.Count; ++i) {
			int areaInfo = listPathState [i];
			areaInfo &= ~BitFlags.BIT_PATH_STATE_MONOLITH_ON;//ある場所だけ磁場が出現する設定の解除
			listPathState [i] = areaInfo;

			if (monolithOnPathIndex == -1 && (areaInfo & BitFlags.BIT_PATH_STATE_MONOLITH) != 0) {
				monolithCount++;
			}

			// Because of i > clearPathIndex + 1, a monolith directly after the cleared stage is
			// never chosen. When the cleared stage is not found (-1), the search effectively
			// starts at index 1.
			if( ( i > clearPathIndex + 1 ) && monolithOnPathIndex == -1 && ( areaInfo & BitFlags.BIT_PATH_STATE_MONOLITH ) != 0 ) {
				monolithOnPathIndex = i;
				Debug.LogFormat ( "<color=yellow>#1 monolithOnPathIndex = {0}</color>", monolithOnPathIndex );
			}
		}

		monolithIndex = monolithCount - 1;
		// After the final stage, every monolith counts as passed.
		if (clearStageId == (Const.NUM_STAGES - 1)) {
			monolithIndex = listMonolithPath.Count;
		}

		Debug.LogFormat ( "<color=yellow>## monolithOnPathIndex = {0}</color>", monolithOnPathIndex );
		Debug.LogFormat ( "<color=yellow>## monolithIndex = {0}</color>", monolithIndex );

		if (monolithOnPathIndex != -1) {
			// 次のモノリスにビット追加
			int areaInfo = listPathState [monolithOnPathIndex];
			areaInfo |= BitFlags.BIT_PATH_STATE_MONOLITH_ON;
			listPathState [monolithOnPathIndex] = areaInfo;
		}

		// 移動可能な場所にビット追加
		// Monolithの出ている場所は移動できない
		int movableMax = monolithOnPathIndex;
		// With no active monolith, every path step becomes movable; otherwise only the steps
		// before the monolith cell are. MOVABLE bits are never cleared here; only MONOLITH_ON is.
		if (movableMax == -1) {
			movableMax = StageSelectCellManager.PathLimitY;
		}
		for (int i = 0; i < movableMax; ++i) {
			int areaInfo = listPathState [i];
			areaInfo |= BitFlags.BIT_PATH_STATE_MOVABLE;//移動可能な場所のビットを追加
			listPathState [i] = areaInfo;
		}

		// 2次元配列に状態を記録する
		int numPath = StageSelectCellManager.PathLimitY;
		// Copies the refreshed states back into pathStateCell so that GetPathCell sees them.
		for (int i = 0; i < numPath; ++i) {
			Vector2 fieldIndex = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex ( i );	// pathIndices から fieldIndex を求める
			pathStateCell [ (int)fieldIndex.y ][ (int)fieldIndex.x ] = listPathState [i];
		}
	}

	// モノリスまでのパス数を算出
	private static int HowFarIsMonolith() {
		if ( monolithOnPathIndex == -1 ) {
			IsNextMonolith = false;
			return -1;
		}
			
		int clearStageId = StageDataManager.GetClearedStageId ();
		int clearPathIndex = GetPathIndexFromStageId ( clearStageId );

		int result = Mathf.Abs ( monolithOnPathIndex - clearPathIndex );
		if (result == 1 && clearStageId != -1) {
			IsNextMonolith = true;
		} else {
			IsNextMonolith = false;
		}
		return result;
	}

	// stageId からその stageId を持つ pathState を検索し返す
	// stageId は bit 情報から 8bit 右シフトして取れる
	public static int GetPathStateFromStageId( int targetStageId ) {
		// 画面上の stageId を探す
		for( int i=0; i<listPathState.Count; ++i ) {
			int pathState = listPathState[ i ];

			// bit 情報から stageId を取る
			int stageId		= ( pathState >> 8 );

			// targetId と等しいなら pathState を返す
			if( stageId == targetStageId ){
				return pathState;
			}
		}
			
		return -1;
	}
		
	/// <summary>
	/// Same scan as GetPathStateFromStageId, but it returns the path index. RenewPathState and
	/// HowFarIsMonolith use the -1 result directly as clearPathIndex.
	/// </summary>
	public static int GetPathIndexFromStageId( int targetStageId ) {
		// 画面上の stageId を探す
		for( int i=0; i < listPathState.Count; ++i ) {
			int pathState = listPathState[ i ];

			// bit 情報から stageId を取る
			int stageId	= ( pathState >> 8 );

			// targetId と等しいなら i を返す
			if( stageId == targetStageId ){
				return i;
			}
		}
		return -1;
	}
}
