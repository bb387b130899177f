/*
 * Holds the stage-select layout and builds the scene objects for it. StageSelectCellManager copies
 * a field grid of packed cell values and a path table whose rows give each step's field x and y.
 * Both must be initialised before PathDataHelper.InitPathFiled and before MakeStageSelectTiles.
 * StageIndexUtil maps stage ids to stage indices. StageSelectLevel takes one pooled tile per
 * non-empty field cell and places the active monolith on its path cell. It then forwards refresh,
 * shrink, scale and monolith animation calls to those objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using MoreMountains.Tools;
using DG.Tweening;

public static class StageSelectCellManager {
	/// <summary>
	/// Field width comes from row 0 and height from the row count.
	/// </summary>
	public static int FieldLimitX;
	public static int FieldLimitY;
	/// <summary>
	/// PathLimitY is the number of path steps. Entry [0] of each step is its field x and entry [1]
	/// its field y.
	/// </summary>
	public static int PathLimitX;
	public static int PathLimitY;

	private static int[][] fieldCell;
	private static int[][] pathIndicesCell;

	// 初期化用
	private static int[][] _resetField;
	private static int[][] _resetPathIndices;

	/// <summary>
	/// The field needs at least one row, and every row must be at least as long as row 0, or the
	/// copy loop throws.
	/// </summary>
	public static void InitField( int[][] field ) {
		_resetField = field;

		FieldLimitX = field[0].Length;
		FieldLimitY = field.Length;

		fieldCell = new int[ FieldLimitY ][];
		for ( int i = 0; i < FieldLimitY; ++i ) {
			fieldCell[ i ] = new int[ FieldLimitX ];
		}

		// 値のコピー
		for ( int y = 0; y < FieldLimitY; ++y ) {
			for ( int x = 0; x < FieldLimitX; ++x ) {
				fieldCell[ y ][ x ] = field[ y ][ x ];
			}
		}
	}

	/// <summary>
	/// Returns 0 outside the field, the same value an empty cell holds.
	/// </summary>
	public static int GetFiledCell ( int x, int y ) {
		if ( 0 <= x && x < FieldLimitX && 0 <= y && y < FieldLimitY ) {
			return fieldCell[ y ][ x ];
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Same preconditions as InitField: at least one row, and no row shorter than row 0.
	/// </summary>
	public static void InitPathIndices ( int[][] path ) {
		_resetPathIndices = path;

		PathLimitX = path[0].Length;
		PathLimitY = path.Length;

		pathIndicesCell = new int[ PathLimitY ][];
		for ( int i = 0; i < PathLimitY; ++i ) {
			pathIndicesCell[ i ] = new int[ PathLimitX ];
		}

		// 値のコピー
		for ( int y = 0; y < PathLimitY; ++y ) {
			for ( int x = 0; x < PathLimitX; ++x ) {
				pathIndicesCell[ y ][ x ] = path[ y ][ x ];
			}
		}
	}

	// 座標x, y からそれに対応するステージのパスの取得
	public static int GetPathIndicesIndex ( int fieldIndexX, int fieldIndexY ) {
		for ( int i = 0; i < pathIndicesCell.Length; ++i ) {
			if ( pathIndicesCell[ i ][ 0 ] == fieldIndexX && pathIndicesCell[ i ][ 1 ] == fieldIndexY ) {
				return i;
			}
		}
		return -1;
	}

	// pathIndex からセル単位の座標を取得
	public static Vector2 GetFieldCellIndexXYFromPathIndex ( int pathIndex ) {
		Vector2 result = Vector2.zero;
		result.x = pathIndicesCell[ pathIndex ][ 0 ];
		result.y = pathIndicesCell[ pathIndex ][ 1 ];
		return result;
	}
}

/// <summary>
/// Identity map for ids 0 to 49.
/// </summary>
public static class StageIndexUtil{
	private static Dictionary<int, int> dicStageIndex;

	/// <summary>
	/// Must run before GetStageIndex, which would otherwise hit a null dictionary. A repeat call
	/// replaces the dictionary.
	/// </summary>
	public static void Init(){
		dicStageIndex = new Dictionary<int, int>();
		dicStageIndex.Add( 0, 0 );
		dicStageIndex.Add( 1, 1 );
		dicStageIndex.Add( 2, 2 );
		dicStageIndex.Add( 3, 3 );
		dicStageIndex.Add( 4, 4 );
		dicStageIndex.Add( 5, 5 );
		dicStageIndex.Add( 6, 6 );
		dicStageIndex.Add( 7, 7 );
		dicStageIndex.Add( 8, 8 );
		dicStageIndex.Add( 9, 9 );
		dicStageIndex.Add( 10, 10 );
		dicStageIndex.Add( 11, 11 );
		dicStageIndex.Add( 12, 12 );
		dicStageIndex.Add( 13, 13 );
		dicStageIndex.Add( 14, 14 );
		dicStageIndex.Add( 15, 15 );
		dicStageIndex.Add( 16, 16 );
		dicStageIndex.Add( 17, 17 );
		dicStageIndex.Add( 18, 18 );
		dicStageIndex.Add( 19, 19 );
		dicStageIndex.Add( 20, 20 );
		dicStageIndex.Add( 21, 21 );
		dicStageIndex.Add( 22, 22 );
		dicStageIndex.Add( 23, 23 );
		dicStageIndex.Add( 24, 24 );
		dicStageIndex.Add( 25, 25 );
		dicStageIndex.Add( 26, 26 );
		dicStageIndex.Add( 27, 27 );
		dicStageIndex.Add( 28, 28 );
		dicStageIndex.Add( 29, 29 );
		dicStageIndex.Add( 30, 30 );
		dicStageIndex.Add( 31, 31 );
		dicStageIndex.Add( 32, 32 );
		dicStageIndex.Add( 33, 33 );
		dicStageIndex.Add( 34, 34 );
		dicStageIndex.Add( 35, 35 );
		dicStageIndex.Add( 36, 36 );
		dicStageIndex.Add( 37, 37 );
		dicStageIndex.Add( 38, 38 );
		dicStageIndex.Add( 39, 39 );
		dicStageIndex.Add( 40, 40 );
		dicStageIndex.Add( 41, 41 );
		dicStageIndex.Add( 42, 42 );
		dicStageIndex.Add( 43, 43 );
		dicStageIndex.Add( 44, 44 );
		dicStageIndex.Add( 45, 45 );
		dicStageIndex.Add( 46, 46 );
		dicStageIndex.Add( 47, 47 );
		dicStageIndex.Add( 48, 48 );
		dicStageIndex.Add( 49, 49 );
	}

	/// <summary>
	/// An unknown id logs a warning and returns 0, which cannot be told apart from stage 0.
	/// </summary>
	public static int GetStageIndex ( int sId ) {
		if( dicStageIndex.ContainsKey ( sId ) ){
			return dicStageIndex[ sId ];
		}
		Debug.LogWarning ( "StageIndexUtil NoStageIndex = " + sId );
		return 0;
	}
}

public class StageSelectLevel : MonoBehaviour {
	//================================================================
	// PROPAERTY
	public GameObject StageSelectTilePrefab;
	/// <summary>
	/// Indexed [y][x] like the field, and null where the field cell is empty.
	/// </summary>
	private StageSelectTileObject[][] selectTiles; // 2次元配列の StageSelectTileObject 情報
	private int limitX;
	private int limitY;

	//================================================================
	// MONOBEHAVIOUR
	private MonolithObject monolith;


	//----------------------------------------------------------------
	// ステージセレクトツールに設置されたマスの情報から、ステージセレクト用セルオブジェクトを配置する
	public void MakeStageSelectTiles() {
		Debug.Log ( "StageSelectCellManager.FieldLimitX = " + StageSelectCellManager.FieldLimitX );
		Debug.Log ( "StageSelectCellManager.FieldLimitY = " + StageSelectCellManager.FieldLimitY );

		this.limitX = StageSelectCellManager.FieldLimitX;
		this.limitY = StageSelectCellManager.FieldLimitY;

		this.selectTiles = new StageSelectTileObject[ this.limitY ][];
		for ( int i = 0; i < this.limitY; ++i ) {
			this.selectTiles[ i ] = new StageSelectTileObject[ this.limitX ];
		}

		List<StageSelectTileObject> l = new List<StageSelectTileObject>();

		for ( int y = 0; y < this.limitY; ++y ) {
			for ( int x = 0; x < this.limitX; ++x ) {
				// ツールで配置されたマスごとにステージセレクトタイルを生成する
				int field = StageSelectCellManager.GetFiledCell( x, y );
				// Cells equal to BIT_PATH_STATE_NONE get no tile.
				if ( field != BitFlags.BIT_PATH_STATE_NONE ) {
					StageSelectTileObject selectTileObj = StageSelectTileObject.Pool.GetObject();
					this.selectTiles[ y ][ x ] = selectTileObj;
					l.Add( selectTileObj );

					// Lays each tile flat. x maps to local x and each row steps one unit along -z,
					// so cell (2, 3) sits at (2, 0, -3).
					Quaternion rot = Quaternion.Euler( 90.0f, 0.0f, 0.0f );
					GameObject obj = selectTileObj.gameObject;
					obj.name = "tile";
					obj.transform.rotation = rot;
					obj.transform.SetParent( this.gameObject.transform );
					// ステージセレクトで使用する場所へ移動
					obj.transform.localPosition = new Vector3( 1.0f * x, 0.0f, -1.0f * y );

					// 情報の初期化
					selectTileObj.Init( field );
				}
			}
		}

		Debug.LogFormat ( "<color=yellow># StageSelectLevel.MakeStageSelectTiles StageDataManager.GetClearedStageId () = {0}</color>", StageDataManager.GetClearedStageId () );
		Debug.LogFormat ( "<color=yellow># StageSelectLevel.MakeStageSelectTiles (Const.NUM_STAGES) = {0}</color>", Const.NUM_STAGES );

		// The monolith is spawned only while the cleared id is below NUM_STAGES and a monolith is
		// active. It stands 0.5 above its path cell, using the same x/-z mapping as the tiles.
		if ( StageDataManager.GetClearedStageId () < Const.NUM_STAGES ) {
			// モノリスオブジェクトの生成
			int monolithOnPathIndex = PathDataHelper.GetMonolithOnPathIndex ();
			Debug.LogFormat ( "<color=yellow>monolithOnPathIndex = {0}</color>", monolithOnPathIndex );
			if ( monolithOnPathIndex != -1 ) {
				monolith = MonolithObject.Pool.GetObject ();
				GameObject obj = this.monolith.gameObject;
				obj.name = "Monolith";
				obj.transform.rotation = Quaternion.identity;
				obj.transform.SetParent ( this.gameObject.transform );

				Vector2 fieldIndex = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex ( monolithOnPathIndex );
				obj.transform.localPosition = new Vector3 ( fieldIndex.x, 0.5f, -fieldIndex.y );
			}
		}
	}

	//----------------------------------------------------------------
	// すでに生成されている ステージセレクトタイルの状態を、その時のクリアステージ情報から更新
	public void RenewTileStates() {
		// Calls Renew on each existing tile.
		for ( int y = 0; y < this.limitY; ++y ) {
			for ( int x = 0; x < this.limitX; ++x ) {
				if ( this.selectTiles[ y ][ x ] != null )
					this.selectTiles[ y ][ x ].Renew();
			}
		}
	}

	/// <summary>
	/// Hides every tile and the monolith and drops the references to them. Afterwards
	/// RenewTileStates, OnShrinkTiles and ResetScale index a null selectTiles, so
	/// MakeStageSelectTiles must run again first.
	/// </summary>
	public void DeactiveAllTiles() {
		for ( int y = 0; y < this.limitY; ++y ) {
			for ( int x = 0; x < this.limitX; ++x ) {
				if ( this.selectTiles[ y ][ x ] != null ) {
					this.selectTiles[ y ][ x ].gameObject.SetActive( false );
				}
			}
		}

		if ( this.monolith != null ) {
			this.monolith.gameObject.SetActive( false );
			this.monolith = null;
		}

		// メモリ解放
		this.selectTiles = null;
	}


	//================================================================
	// 演出

	public void OnShrinkTiles() {
		// The current path step's field cell is the centre that distances are measured from.
		int currentStageSelectPathIndicesIndex = PersistentSingleton<DataManager>.Instance.GetCurrentStageSelectPathIndicesIndex();
		Vector2 pathIndicesIndexXY = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex( currentStageSelectPathIndicesIndex );
		Debug.Log ( "pathIndicesIndexXY.x = " + pathIndicesIndexXY.x + ", pathIndicesIndexXY.y = " + pathIndicesIndexXY.y );

		for ( int y = 0; y < this.limitY; ++y ) {
			for ( int x = 0; x < this.limitX; ++x ) {
				if ( this.selectTiles[ y ][ x ] != null ) {
					int diffX = Mathf.Abs( x - (int)pathIndicesIndexXY.x );
					int diffY = Mathf.Abs( y - (int)pathIndicesIndexXY.y );
					// This is the larger of the two axis distances. A tile at (5, 1) with the
					// centre at (3, 2) gives diffX 2 and diffY 1, so Shrink receives 2.
					int dist = Mathf.Max ( diffX, diffY );

					this.selectTiles[ y ][ x ].Shrink ( dist );
				}
			}
		}
	}

	/// <summary>
	/// Calls InitScale on each existing tile.
	/// </summary>
	public void ResetScale() {
		for ( int y = 0; y < this.limitY; ++y ) {
			for ( int x = 0; x < this.limitX; ++x ) {
				if ( this.selectTiles[ y ][ x ] != null ) {
					this.selectTiles[ y ][ x ].InitScale();
				}
			}
		}
	}

	/// <summary>
	/// Needs a spawned monolith, because unlike the launch and position methods this one does not
	/// check for null.
	/// </summary>
	public void PlayerHitMonolith(){
		monolith.PlayerHitMe();
	}

	public void JustLaunchMonolith(){
		if ( monolith != null ) {
			monolith.JustLaunch ();
		}
	}

	public void SetMonolithLaunchPosition(){
		if ( monolith != null ) {
			monolith.SetLaunchPosition ();
		}
	}

	public void LaunchMonolith(){
		Debug.LogFormat ( "<color=yellow>#################################################### LaunchMonolith  monolith = {0}</color>", monolith );
		if ( monolith != null ) {
			monolith.LaunchToNext ();
		}
	}

	public void SetMonolithPosition(){
		Debug.LogFormat ( "<color=yellow>#################################################### SetMonolithPosition  monolith = {0}</color>", monolith );
		Debug.LogFormat ( "<color=yellow>  PathDataHelper.IsNextMonolith = {0}</color>", PathDataHelper.IsNextMonolith );
		Debug.Log ( "monolith = " + monolith );
		// When the monolith is one step away it is left where it is; otherwise it is repositioned
		// if it exists.
		if (PathDataHelper.IsNextMonolith == true) {
			Debug.Log ( "次がモノリス" );
		} else {
			if ( monolith != null ) {
				monolith.SetMonolithPosition ();
			}
		}
	}

	/// <summary>
	/// Like PlayerHitMonolith, this and CloseMonolithEye require a spawned monolith.
	/// </summary>
	public void OpenMonolithEye(){
		monolith.OpenEye ();
	}

	public void CloseMonolithEye(){
		monolith.CloseEye ();
	}
}
