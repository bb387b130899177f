/*
 * Holds the stage as a grid of packed cell values, one row per y, plus a map from color index to
 * one sample cell of that color. Init must run first to copy the field and build the map. GetCell,
 * AddFlag and RemoveFlag then read and change cells. IsThisFloorSticky and GetFloorNumFromColor,
 * which MissionManager calls, answer sticky-floor questions from the map and the live grid.
 */
using UnityEngine;
using System.Collections.Generic;
public static class StageCellManager {

	// 各タイルの最大数
	public static int LimitX;
	public static int LimitY;

	// 各タイルを保持するセル
	private static int[][] cell;

	/// <summary>
	/// 粘着床の色を3bitで表したものをキーに、
	/// 4bitで表したシンプルな粘着床の配置情報を格納する辞書
	/// </summary>
	private static Dictionary<int, int> dicCol2FloorType;

	/// <summary>
	/// フィールドの情報のセルを作成し、ステージ内で使われる色のセルを粘着床ならその数を格納した辞書を作成
	/// </summary>
	/// <param name="field"></param>
	public static void Init(int[][] field) {
		// Width comes from the first row, so every row is taken to be that long; an empty field
		// throws here.
		LimitX = field[0].Length;
		LimitY = field.Length;

		dicCol2FloorType = new Dictionary<int, int>();

		// セルはh,wでアクセスするので、
		// h * 配列 で初期化する
		cell = new int[LimitY][];
		for (int i = 0; i < LimitY; i++) {
			cell[i] = new int[LimitX];
		}

		// 初期情報から値をコピー
		for (int h = 0; h < LimitY; h++) {
			for (int w = 0; w < LimitX; w++) {
				int fromField = field[h][w];
				cell[h][w] = fromField;

				// The low 8 bits hold the color index.
				int COLOR = 0x000000FF & fromField;
				// ここの色の設定は色のRGB情報と１ｂｉｔにした色情報が入っている。
				if (COLOR != 0 && COLOR != 1 && COLOR != 2) {
					// 残りをDictionaryに突っ込む
					if (!dicCol2FloorType.ContainsKey(COLOR)) {
						// For colors other than 0 to 2, only the first cell seen of that color is
						// kept; later cells of the same color do not replace it.
						dicCol2FloorType.Add(COLOR, fromField);
					}
				}
				else {
					// < 粘着床対応 >
					if ((fromField & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY1) {
						// Cells with color 0 to 2 that carry any of the four movable sticky values
						// are filed under color 3, and the last such cell in scan order wins.
						if (dicCol2FloorType.ContainsKey(3)) {
							dicCol2FloorType[3] = fromField;
						}
						else {
							dicCol2FloorType.Add(3, fromField);
						}
					}
					if ((fromField & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY2) {
						if (dicCol2FloorType.ContainsKey(3)) {
							dicCol2FloorType[3] = fromField;
						}
						else {
							dicCol2FloorType.Add(3, fromField);
						}
					}
					if ((fromField & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY3) {
						if (dicCol2FloorType.ContainsKey(3)) {
							dicCol2FloorType[3] = fromField;
						}
						else {
							dicCol2FloorType.Add(3, fromField);
						}
					}
					if ((fromField & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY4) {
						if (dicCol2FloorType.ContainsKey(3)) {
							dicCol2FloorType[3] = fromField;
						}
						else {
							dicCol2FloorType.Add(3, fromField);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 0x00（FLOORの粘着＆色データ）を取得するメソッド
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	public static int GetCell(int x, int y) {
		// Coordinates outside the grid read as 0.
		if (x >= 0 && x < LimitX && y >= 0 && y < LimitY) {
			return cell[y][x];
		}
		return 0;
	}

	private static void SetCell(int x, int y, int c) {
		// Writes outside the grid are ignored.
		if (x >= 0 && x < LimitX && y >= 0 && y < LimitY) {
			cell[y][x] = c;
		}
	}

	public static int AddFlag(int x, int y, int flag) {
		int c = GetCell(x, y);
		c |= flag;
		SetCell(x, y, c);

		// Returns the cell after the change, or 0 outside the grid; for example, cell 0x0103 with
		// flag 0x10 becomes 0x0113.
		return GetCell(x, y);
	}

	public static int RemoveFlag(int x, int y, int flag) {
		int c = GetCell(x, y);
		// Clears only the given bits: 0x0113 with flag 0x10 goes back to 0x0103.
		c &= ~flag;
		SetCell(x, y, c);

		return GetCell(x, y);
	}

	/// <summary>
	/// 粘着床を判定するメソッド
	/// </summary>
	/// <param name="targetColorBinary">粘着床の情報が入った床の色のBinary</param>
	/// <returns></returns>
	public static bool IsThisFloorSticky(int targetColorBinary) {

		// 粘着床の情報を獲得
		if (dicCol2FloorType.ContainsKey(targetColorBinary)) {

			// The answer depends only on the one sample cell Init stored for this color, not on
			// the current grid; an unknown color gives false.
			int floorInfo = dicCol2FloorType[targetColorBinary];
			if ((floorInfo & 0xFF00) == BitFlags.BIT_STAGE_FLOOR_STICKY
			    || (floorInfo & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY1
			    || (floorInfo & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY2
			    || (floorInfo & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY3
			    || (floorInfo & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY4) {
				return true;
			}
		}

		return false;

	}

	/// <summary>
	/// 残り床数を計算し、ステージ上の色の床数を返すメソッド
	/// </summary>
	/// <param name="targetColorBinary"></param>
	/// <returns></returns>
	public static int GetFloorNumFromColor(int targetColorBinary) {
		int numColor = 0;

		// 渡された情報と同じ色の粘着床の情報を探す
		for (int i = 0; i < LimitY; i++) {
			for (int j = 0; j < LimitX; j++) {

				// Reads the live grid, so changes made through AddFlag and RemoveFlag after Init
				// are included. Cells with color 0 are skipped entirely, even when they carry a
				// movable sticky cube.
				int cellInt = cell[i][j];

				// 現状FLOOR じゃないものと床以外の存在をすべて網羅できていないので、
				// 条件として ある(FloorTypeCellが0以上) を入れておく
				if ((cellInt & 0xFF) != 0) {
					// 粘着床という種別か ＆ 渡してきた色と同じ色
					if ((cellInt & 0xFF00) == BitFlags.BIT_STAGE_FLOOR_STICKY) {

						Debug.Log("粘着床 = " + (cellInt & 0xFF));

						// Sticky floor tiles count only when their own color matches.
						int colorBinary = (cellInt & 0xFF);
						if (colorBinary == targetColorBinary) {
							numColor++;
						}
					}
					// 可動式粘着床の場合はColorが0x03に特化しているから
					else if ((cellInt & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY1) {

						// Any movable sticky value counts toward color 3 alone, whatever its own
						// non-zero color bits are.
						int colorBinary = 3;
						if (colorBinary == targetColorBinary) {
							numColor++;
						}
					}

					else if ((cellInt & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY2) {

						int colorBinary = 3;
						if (colorBinary == targetColorBinary) {
							numColor++;
						}
					}
					else if ((cellInt & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY3) {

						int colorBinary = 3;
						if (colorBinary == targetColorBinary) {
							numColor++;
						}
					}
					else if ((cellInt & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY4) {

						int colorBinary = 3;
						if (colorBinary == targetColorBinary) {
							numColor++;
						}
					}
				}
			}
		}
		Debug.Log("targetColorBinary is " + targetColorBinary + ", numColor is " + numColor);
		return numColor;
	}


	/// <summary>
	///      _   _   _   _   _   _   _   _
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      - - - - - - - - - - - - - - -
	///     | | | | | | | | | | | | | | | |
	///      -   -   -   -   -   -   -   -
	///     マップのフラグを表したものか
	/// </summary>
	public static void Dump() {

		string str = "\r\n";

		Debug.Log("CellManager LimitX = " + LimitX);
		Debug.Log("CellManager LimitY = " + LimitY);

		// Builds one text line per row with values separated by commas, and also logs each cell on
		// its own.
		for (int yy = 0; yy < LimitY; yy++) {
			for (int xx = 0; xx < LimitX; xx++) {
				int cellInt = GetCell(xx, yy);
				Debug.Log("cellInt = " + cellInt);
				if (cellInt == 0) {
					cellInt = 0;
				}
				str += cellInt.ToString();
				str += ", ";
			}
			str += "\r\n";
		}

		Debug.Log("= DUMP =====================" + str);
	}
}
