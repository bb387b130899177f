/*
 * Drives a Unity screen for building grid levels. Each cell is a packed integer whose bit ranges
 * hold a player flag, a movable, static and object kind, a floor kind and a low-byte color.
 * Toggles, a color dropdown and edit-mode switches build the working value editCellBinary. Clicks
 * on the generated cell buttons write, zero or sample that value in the jagged field array, and
 * edge buttons grow or shrink the grid. After each write or zero, the mission list is rebuilt from
 * the colors on sticky and puddle cells. Saving writes field, missions with a chosen count and the
 * move limit to a numbered JSON file under Resources/Levels, and loading reads it back and
 * rebuilds the buttons and then the missions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MiniJSON;

public class LevelDesignTool : MonoBehaviour {

	/// <summary>
	/// Chooses the value the edge buttons write into newly added cells: Zero writes 0, FloorBase
	/// writes BIT_STAGE_FLOOR_NORMAL combined with low-byte 2, and Background writes 1.
	/// </summary>
	public enum CellFillMode : int
	{
		Zero,
		FloorBase,
		Background,
	}
		
	/// <summary>
	/// Picks what a click on a cell button does in OnClickCellButton: SetZero clears the cell,
	/// Write stores editCellBinary, and Search copies the cell's value back into editCellBinary and
	/// the toggles.
	/// </summary>
	public enum EditMode
	{
		SetZero,
		Write,
		Search,
	}


	#region Member var

	public GameObject CellButtonHolder;
	public GameObject CellButtonPrefab;
	public Text binaryLabel;
	public Text valueLabel;

	public InputField inputCellWidth;
	public InputField inputCellHeight;
	public Text FileIndexLabel;

	public Toggle PlayerToggle;

	public ToggleGroup MovableToggleGroup;
	public ToggleGroup StaticToggleGroup;
	public ToggleGroup ObjectToggleGroup;
	public ToggleGroup FloorToggleGroup;

	public Toggle MovableRockToggle;
	public Toggle MovableStickyToggle;
	/// <summary>
	/// SetToggleChecks indexes these lists from 0 to 14, so each list must hold at least fifteen
	/// toggles, in the order of the BitFlags constants compared there.
	/// </summary>
	public List<Toggle> ListMovableToggles;
	public List<Toggle> ListStaticToggles;
	public List<Toggle> ListObjectToggles;
	public List<Toggle> ListFloorToggles;

	public Dropdown ColorDropDown;

	public EditMode editMode = EditMode.Write;
	public CellFillMode cellFillMode = CellFillMode.FloorBase;

	public GameObject ScrollContent;

	public LimitStepper MoveLimit;

	public GameObject UIScrollCellPrefab;


	/// <summary>
	/// Grid size in cells. The handlers that build or resize field keep these equal to field.Length
	/// (height) and field[0].Length (width), and they serve as loop bounds everywhere.
	/// </summary>
	private int cellWidth = 1;
	private int cellHeight = 1;

	/// <summary>
	/// Level grid indexed as field[row][column], that is field[y][x]. It is null until Make or Load
	/// runs, and again after Delete. Each int packs 0x10000000 player, 0x0F000000 movable kind,
	/// 0x00F00000 static kind, 0x000F0000 object kind, 0xFF00 floor kind and 0xFF color.
	/// </summary>
	private int[][] field;
	/// <summary>
	/// The toggle handlers and the dropdown assemble these bits: each clears its own mask before
	/// OR-ing in the new kind. Write mode copies the result into cells.
	/// </summary>
	private int editCellBinary; // 編集中の値

	/// <summary>
	/// Level number used for both the save and load file names. The stepper buttons clamp it to
	/// 0..999 and it is shown as three digits. OnEnable restores it from PlayerPrefs.
	/// </summary>
	private int fileIndex;
	/// <summary>
	/// Deserialized as the starting dictionary for each save, so the written JSON always carries
	/// field and missions keys; limit is added afterwards.
	/// </summary>
	private const string JsonTemplate = "{ \"field\":null, \"missions\":null }";

	/// <summary>
	/// Cell buttons in row-major order, so the button for cell (i, j) sits at index i * cellWidth +
	/// j. RemoveExistPlayer and OnClickSetAllButton depend on that order.
	/// </summary>
	private List<GameObject> listCellButtons;
	/// <summary>
	/// Mission rows created by MakeMissonContent, one per counted color. The save handler and
	/// SetMissionSelectedNum read them.
	/// </summary>
	private List<GameObject> listMissionCells;

	/// <summary>
	/// Set once a grid exists. The edge handlers and the set-all handler refuse to run while it is
	/// false.
	/// </summary>
	private bool IsMakeCell;
	/// <summary>
	/// Set after a successful save. OnDisable persists fileIndex only when this is true.
	/// </summary>
	private bool IsBuilded;

	/// <summary>
	/// True while SetToggleChecks sets toggles from code, so the toggle handlers return early
	/// instead of rewriting editCellBinary.
	/// </summary>
	private bool isPrevent;

	private EditMode pEditMode;

	#endregion


	/// <summary>
	/// FillColors.Init runs first because the dropdown options are then built from
	/// FillColors.listAllDefinedColors, one option per color in list order. Allowing switch-off
	/// lets a toggle group have no active toggle, which the handlers treat as no kind in that
	/// category.
	/// </summary>
	private void Start () {

		FillColors.Init ();

		MovableToggleGroup.allowSwitchOff = true;
		StaticToggleGroup.allowSwitchOff = true;
		ObjectToggleGroup.allowSwitchOff = true;
		FloorToggleGroup.allowSwitchOff = true;

		inputCellWidth.text = "5";
		inputCellHeight.text = "5";
		// This only seeds the size fields; no field array or buttons exist until Make or Load
		// runs.
		cellWidth = int.Parse (inputCellWidth.text);
		cellHeight = int.Parse (inputCellHeight.text);

		binaryLabel.text = string.Empty;
		valueLabel.text = string.Empty;

		listCellButtons = new List<GameObject> ();

		// The working value starts at 1: color byte 1 and no other bits.
		editCellBinary = 1;
		RenewLabel ();

		listMissionCells = new List<GameObject>();

		MoveLimit.SetLimit (20);

		ColorDropDown.options.Clear ();

		foreach (var definedColor in FillColors.listAllDefinedColors) {
			var op = new Dropdown.OptionData () { text = definedColor.ToString () };
			ColorDropDown.options.Add (op);
		}

		ColorDropDown.value = 1;
	}

	/// <summary>
	/// Refuses to save when there is no grid or no cell carries the player bit. Otherwise it fills
	/// the template dictionary with field, missions and limit, serializes it with MiniJSON and
	/// writes it where Resources.Load in OnLoadButtonClick can find it.
	/// </summary>
	public void OnSaveButtonClick(){

		if (field == null || field.Length == 0) {
			Debug.LogWarning ("Can't Build. Because field is null.");
			return;
		}

		// プレイヤーチェック
		if (!CheckExistPlayer()) {
			Debug.LogWarning ("Can't Build. Because Player is not exist in filed.");
			return;
		}

		Dictionary<string, object> jsonMap = Json.Deserialize (JsonTemplate) as Dictionary<string, object>;

		jsonMap ["field"] = field;

		// 個数
		int sCount = 0;
		// The first pass counts missions with a chosen count above zero so the array can be sized
		// exactly. The second pass fills it, so both loops must keep the same condition.
		foreach (var missionCell in listMissionCells) {
			MissionScrollCell sCell = missionCell.GetComponent<MissionScrollCell> ();
			if (sCell.SelectedColorNum > 0) {
				sCount++;
			}
		}

		object[] objArray = new object[sCount];

		int index = 0;
		foreach (var missionCell in listMissionCells) {

			MissionScrollCell sCell = missionCell.GetComponent<MissionScrollCell> ();
			if (sCell.SelectedColorNum > 0) {
				// Each mission is written as an object with "color" set to ColorBinary and "count"
				// set to SelectedColorNum.
				Dictionary<string, int> obs = new Dictionary<string, int> ();
				obs ["color"] = sCell.ColorBinary;
				obs ["count"] = sCell.SelectedColorNum;
				objArray [index] = obs;

				index++;
			}
		}

		jsonMap ["missions"] = objArray;

		jsonMap ["limit"] = MoveLimit.Limit;

		var jsonString = Json.Serialize (jsonMap);

		// Application.dataPath is the Assets folder in the editor. Writing under Resources/Levels
		// lets the load path "Levels/NNN" reach the same file.
		string dirPath = Application.dataPath + "/Resources/Levels";

		if (!System.IO.Directory.Exists (dirPath)) {
			System.IO.Directory.CreateDirectory (dirPath);
		}

		// Example: fileIndex 7 gives "007", so the file is Levels/007.json, and WriteAllText
		// replaces any file already there.
		var index3 = string.Format("{0:D3}", fileIndex);

		string filePath = dirPath + "/" + index3 + ".json";

		System.IO.File.WriteAllText (filePath, jsonString);

		IsBuilded = true;

		Debug.LogFormat("<color=yellow>BUILD SUCCEED {0}</color>", index3);
	}

	/// <summary>
	/// Loads Levels/NNN for the current fileIndex. When the resource is found, it replaces field,
	/// the size inputs, the move limit, the cell buttons and the mission rows. A missing resource
	/// only logs a warning and leaves the current grid untouched.
	/// </summary>
	public void OnLoadButtonClick(){

		//ファイルIndex
		var index3 = string.Format("{0:D3}", fileIndex);

		// ロードするフィールド名
		string loadField = "Levels/" + index3;

		// 読み込む
		Object obj = Resources.Load (loadField);

		// データがあったら位置を反映する
		if (obj != null) {
			// A copy of the TextAsset is read. Its text is parsed twice: by MiniJSON for the field
			// and by JsonNode for missions and limit.
			TextAsset copyTextAsset = Instantiate (obj) as TextAsset;

			var jsonData = Json.Deserialize (copyTextAsset.text) as Dictionary<string, object>;

			var jsonFieldJa = jsonData["field"] as List<object>;
			var jsonFieldJb = jsonFieldJa [0] as List<object>;

			// Every row is allocated with the first row's width, so the saved field is expected to
			// be rectangular.
			field = new int[jsonFieldJa.Count][];

			for(int i = 0; i < jsonFieldJa.Count; i++) {
				field[i] = new int[jsonFieldJb.Count];
			}

			for (int i = 0; i < jsonFieldJa.Count; i++) {

				List<object> jsonFieldJc = jsonFieldJa [i] as List<object>;

				for (int j = 0; j < jsonFieldJc.Count; j++) {
					// Convert.ToInt32 is needed because MiniJSON returns whole numbers as long,
					// not int.
					field [i] [j] = System.Convert.ToInt32(jsonFieldJc[j]);
				}
			}

			// ミッション
			var colorSelectedDict = new Dictionary<int,int>();

			JsonNode jsonNode = JsonNode.Parse (copyTextAsset.text);

			foreach (JsonNode missionNode in jsonNode ["missions"]) {

				int colorKey = missionNode ["color"].Get<int> ();
				int countKey = missionNode ["count"].Get<int> ();

				Debug.Log (colorKey + ", " + countKey);

				// Dictionary.Add throws if the same color appears twice in missions.
				colorSelectedDict.Add (colorKey, countKey);
			}

			// Overrides the default of 20 set in Start with the saved limit.
			int jsonLimit = jsonNode ["limit"].Get<int> ();
			MoveLimit.SetLimit (jsonLimit);

			// The sizes come from the loaded data, so MakeCellButtons and MakeMissonContent loop
			// over the new grid.
			cellHeight = field.Length;
			cellWidth = field [0].Length;
			inputCellWidth.text = cellWidth.ToString ();
			inputCellHeight.text = cellHeight.ToString ();


			DestroyCellButtons ();
			// まず引数の数だけ編集エリア作る
			MakeCellButtons();

			DestroyMissonContent ();
			// 色の候補作る
			MakeMissonContent ();

			// Must run after MakeMissonContent, because it only sets counts on rows that now
			// exist. A saved color that the field no longer yields has no row, and its count is
			// dropped.
			SetMissionSelectedNum (colorSelectedDict);
			// 色、個数をセットしていく

			IsMakeCell = true;
		} else {
			Debug.LogWarning ("Can't Load. Resources/"+ loadField +" is NULL.");
		}
	}


	#region UIボタンイベント


	/// <summary>
	/// Discards the current buttons and mission rows, then builds a fresh grid from the size
	/// inputs. Mission rows are not rebuilt here; the next SetZero or Write click recreates them.
	/// </summary>
	public void OnMakeCellButtonClick()
	{
		DestroyCellButtons ();
		// 一旦すでにあるボタンを全て消す

		DestroyMissonContent ();


		// 入力からセル数を取得する
		if (inputCellWidth.text == null || inputCellHeight.text == null) {
			Debug.LogWarning ("Oops, Input Cell is null");
			return;
		}

		cellWidth = int.Parse (inputCellWidth.text);
		cellHeight = int.Parse (inputCellHeight.text);

		if (cellWidth == 0 || cellHeight == 0) {
			Debug.LogWarning ("Oops, Cell matrix is 0");
			return;
		}

		field = new int[cellHeight][];

		for(int i = 0; i < cellHeight; i++) {
			field [i] = new int[cellWidth];
		}

		// 新しいデータを作る
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				// Every cell starts as floor-normal with color byte 2, the same value that
				// OnClickSetAllButton and the FloorBase fill use.
				field [i][j] = BitFlags.BIT_STAGE_FLOOR_NORMAL;
				field [i][j] |= 2;
			}
		}

		Debug.Log ("w field = " + field [0].Length);
		Debug.Log ("h field = " + field.Length);

		// ボタンを必要な分作る
		MakeCellButtons();

		IsMakeCell = true;
	}

	/// <summary>
	/// MakeCellButtons registers this on each button's PointerClick. The clicked CellButton's
	/// stored indices address field[myIndexY][myIndexX].
	/// </summary>
	private void OnClickCellButton(BaseEventData eventData){

		CellButton targetButton = eventData.selectedObject.GetComponent<CellButton> ();

		switch (editMode) {
		case EditMode.SetZero:
			field [targetButton.myIndexY] [targetButton.myIndexX] = 0;
			targetButton.SetBinary (0);

			// The mission rows are rebuilt after each change because their colors and counts are
			// recomputed from the whole field.
			DestroyMissonContent ();
			MakeMissonContent ();
			break;
		case EditMode.Write:

			// プレイヤーが既にあったら 除く
			if ((editCellBinary & BitFlags.BIT_STAGE_PLAYER) != 0) {
				RemoveExistPlayer ();
			}

			field [targetButton.myIndexY] [targetButton.myIndexX] = editCellBinary;
			targetButton.SetBinary (editCellBinary);

			DestroyMissonContent ();
			MakeMissonContent ();

			break;
		case EditMode.Search:

			// Search mode samples the cell: its value becomes the working value, and
			// SetToggleChecks mirrors it on the toggles.
			int clickedCellBinValue = field [targetButton.myIndexY][targetButton.myIndexX];

			editCellBinary = clickedCellBinValue;

			SetToggleChecks ();

			RenewLabel ();
			break;
		}
	}

	/// <summary>
	/// Replaces an empty or "0" entry with "1"; any other text is left as typed.
	/// </summary>
	public void OnInputEndEdit(){

		if (inputCellWidth.text == null || inputCellWidth.text == "0" || inputCellWidth.text == string.Empty) {
			inputCellWidth.text = "1";
		}
		if (inputCellHeight.text == null || inputCellHeight.text == "0" || inputCellHeight.text == string.Empty) {
			inputCellHeight.text = "1";
		}

	}

	/// <summary>
	/// Resets every cell to floor-normal with color byte 2, regardless of cellFillMode. It
	/// refreshes each button through the row-major index i * cellWidth + j and leaves the mission
	/// rows unchanged.
	/// </summary>
	public void OnClickSetAllButton(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Set All, Bacause Cell has not been made yet.");
			return;
		}

		// 全てのセルに入力した数字を入れる
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				field[i][j] = BitFlags.BIT_STAGE_FLOOR_NORMAL;
				field [i][j] |= 2;

				int index = i * cellWidth + j;
				var textComp = listCellButtons [index].GetComponent<CellButton> ();
				textComp.SetBinary(field [i][j]);
			}
		}
	}

	/// <summary>
	/// Adds a column on the right. A new jagged array is filled with the fill-mode value, the old
	/// cells are copied into columns 0..cellWidth-1, and the buttons are rebuilt. Example: width 3
	/// becomes 4, and column 3 of every row holds the fill value.
	/// </summary>
	public void OnAddRightButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Add Right, Bacause Cell has not been made yet.");
			return;
		}

		// bin stays 0 for CellFillMode.Zero.
		int bin = 0;
		if (cellFillMode == CellFillMode.FloorBase) {
			bin = 2;
			bin |= BitFlags.BIT_STAGE_FLOOR_NORMAL;
		} else if(cellFillMode == CellFillMode.Background) {
			bin = 1;
		}

		int[][] newField = new int[cellHeight][];

		for(int i = 0; i < cellHeight; i++) {
			newField [i] = new int[cellWidth + 1];
		}

		// 新しい要素を初期化
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth + 1; j++) {
				newField [i][j] = bin;
			}
		}

		// もとの値を移す
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i][j] = field [i][j];
			}
		}
		cellWidth++;
		inputCellWidth.text = cellWidth.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Drops the last column. Width 1 is the minimum, so the grid never reaches zero columns. Cells
	/// in the dropped column are discarded, including a player standing there.
	/// </summary>
	public void OnRemoveRightButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Remove Right, Bacause Cell has not been made yet.");
			return;
		}

		if (cellWidth == 1) {
			Debug.LogWarning("Can't Remove Right, Bacause cellWidth is too small.");
			return;
		}

		int[][] newField = new int[cellHeight][];

		for(int i = 0; i < cellHeight; i++) {
			newField [i] = new int[cellWidth - 1];
		}

		// もとの値を移す
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth - 1; j++) {
				newField [i][j] = field [i][j];
			}
		}

		cellWidth--;
		inputCellWidth.text = cellWidth.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Works like adding a column, but appends a row at index cellHeight filled with the fill-mode
	/// value.
	/// </summary>
	public void OnAddBottomButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Add Bottom, Bacause Cell has not been made yet.");
			return;
		}

		int bin = 0;
		if (cellFillMode == CellFillMode.FloorBase) {
			bin = 2;
			bin |= BitFlags.BIT_STAGE_FLOOR_NORMAL;
		} else if(cellFillMode == CellFillMode.Background) {
			bin = 1;
		}

		int[][] newField = new int[cellHeight + 1][];

		for(int i = 0; i < cellHeight + 1; i++) {
			newField [i] = new int[cellWidth];
		}

		// 新しい要素を初期化
		for (int i = 0; i < cellHeight + 1; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i][j] = bin;
			}
		}

		// もとの値を移す
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i][j] = field [i][j];
			}
		}
		cellHeight++;
		inputCellHeight.text = cellHeight.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Drops the last row, keeping the height at least 1.
	/// </summary>
	public void OnRemoveBottomButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Remove Bottom, Bacause Cell has not been made yet.");
			return;
		}

		if (cellHeight == 1) {
			Debug.LogWarning("Can't Remove Bottom, Bacause cellHeight is too small.");
			return;
		}

		int[][] newField = new int[cellHeight - 1][];

		for(int i = 0; i < cellHeight - 1; i++) {
			newField [i] = new int[cellWidth];
		}

		// もとの値を移す
		for (int i = 0; i < cellHeight - 1; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i][j] = field [i][j];
			}
		}

		cellHeight--;
		inputCellHeight.text = cellHeight.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Adds a column on the left by moving old column j to j + 1. With width 3, old columns 0, 1
	/// and 2 land at 1, 2 and 3, and column 0 takes the fill value. The rebuild recomputes each
	/// button's indices.
	/// </summary>
	public void OnAddLeftButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Add Left, Bacause Cell has not been made yet.");
			return;
		}

		int bin = 0;
		if (cellFillMode == CellFillMode.FloorBase) {
			bin = 2;
			bin |= BitFlags.BIT_STAGE_FLOOR_NORMAL;
		} else if(cellFillMode == CellFillMode.Background) {
			bin = 1;
		}

		int[][] newField = new int[cellHeight][];

		for(int i = 0; i < cellHeight; i++) {
			newField [i] = new int[cellWidth + 1];
		}

		// 新しい要素を初期化
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth + 1; j++) {
				newField [i][j] = bin;
			}
		}

		// もとの値を移す
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 1; j < cellWidth + 1; j++) {
				newField [i][j] = field [i][j - 1];
			}
		}
		cellWidth++;
		inputCellWidth.text = cellWidth.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Drops column 0 by copying old column j to j - 1 for every j from 1.
	/// </summary>
	public void OnRemoveLeftButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Remove Left, Bacause Cell has not been made yet.");
			return;
		}

		if (cellWidth == 1) {
			Debug.LogWarning("Can't Remove Left, Bacause cellWidth is too small.");
			return;
		}

		int[][] newField = new int[cellHeight][];

		for(int i = 0; i < cellHeight; i++) {
			newField [i] = new int[cellWidth - 1];
		}

		// もとの値を移す
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 1; j < cellWidth; j++) {
				newField [i][j-1] = field [i][j];
			}
		}

		cellWidth--;
		inputCellWidth.text = cellWidth.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Adds a row on top by moving old row i to i + 1; row 0 takes the fill value.
	/// </summary>
	public void OnAddTopButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Add Top, Bacause Cell has not been made yet.");
			return;
		}

		int bin = 0;
		if (cellFillMode == CellFillMode.FloorBase) {
			bin = 2;
			bin |= BitFlags.BIT_STAGE_FLOOR_NORMAL;
		} else if(cellFillMode == CellFillMode.Background) {
			bin = 1;
		}

		int[][] newField = new int[cellHeight + 1][];

		for(int i = 0; i < cellHeight + 1; i++) {
			newField [i] = new int[cellWidth];
		}

		// 新しい要素を初期化
		for (int i = 0; i < cellHeight + 1; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i][j] = bin;
			}
		}

		// もとの値を移す
		for (int i = 1; i < cellHeight + 1; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i][j] = field [i-1][j];
			}
		}
		cellHeight++;
		inputCellHeight.text = cellHeight.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Drops row 0 by moving old row i to i - 1, keeping the height at least 1.
	/// </summary>
	public void OnRemoveTopButtonClick(){

		if (!IsMakeCell) {
			Debug.LogWarning ("Can't Remove Top, Bacause Cell has not been made yet.");
			return;
		}

		if (cellHeight == 1) {
			Debug.LogWarning("Can't Remove Top, Bacause cellHeight is too small.");
			return;
		}

		int[][] newField = new int[cellHeight - 1][];

		for(int i = 0; i < cellHeight - 1; i++) {
			newField [i] = new int[cellWidth];
		}

		// もとの値を移す
		for (int i = 1; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				newField [i-1][j] = field [i][j];
			}
		}

		cellHeight--;
		inputCellHeight.text = cellHeight.ToString ();

		field = newField;

		DestroyCellButtons ();
		MakeCellButtons ();
	}

	/// <summary>
	/// Clears the grid entirely. With IsMakeCell false, the edge and set-all handlers stay blocked
	/// until Make or Load runs again. cellWidth and cellHeight keep their last values.
	/// </summary>
	public void OnDeleteCellButtonClick(){
		DestroyCellButtons ();
		DestroyMissonContent ();
		field = null;
		IsMakeCell = false;

	}

	#endregion UIボタンイベント

	/// <summary>
	/// Turns off the player, floor and object toggles and leaves the movable and static groups as
	/// they are. Entering SetZero mode calls it.
	/// </summary>
	private void AllToggleOff(){

		PlayerToggle.isOn = false;

		foreach (var toggle in ListFloorToggles) {
			toggle.isOn = false;
		}

		foreach (var toggle in ListObjectToggles) {
			toggle.isOn = false;
		}
	}


	/// <summary>
	/// Selects the first floor toggle and resets the working value to BIT_STAGE_FLOOR_NORMAL alone,
	/// dropping every other bit, including the color byte.
	/// </summary>
	private void SetFloorNormal(){

		PlayerToggle.isOn = false;

		foreach (var toggle in ListFloorToggles) {
			toggle.isOn = false;
		}
		ListFloorToggles [0].isOn = true;

		editCellBinary =  BitFlags.BIT_STAGE_FLOOR_NORMAL;
		RenewLabel ();
	}

	/// <summary>
	/// Mirrors editCellBinary onto the toggles. Each category's bits are masked out and compared
	/// with each BitFlags constant of that category, so a toggle is on only when the masked value
	/// equals its constant exactly. isPrevent is held for the whole method, so handlers fired by
	/// these assignments return early.
	/// </summary>
	private void SetToggleChecks() {

		isPrevent = true;

		var playerBit = editCellBinary & 0x10000000;
		PlayerToggle.isOn = (playerBit == BitFlags.BIT_STAGE_PLAYER)? true: false;

		var movableBit = editCellBinary & 0x0F000000;
		ListMovableToggles [0].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_ROCK)? true : false;
		ListMovableToggles [1].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY1)? true : false;
		ListMovableToggles [2].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY2)? true : false;
		ListMovableToggles [3].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY3)? true : false;
		ListMovableToggles [4].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY4)? true : false;
		ListMovableToggles [5].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE6)? true : false;
		ListMovableToggles [6].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE7)? true : false;
		ListMovableToggles [7].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE8)? true : false;
		ListMovableToggles [8].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE9)? true : false;
		ListMovableToggles [9].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE10)? true : false;
		ListMovableToggles [10].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE11)? true : false;
		ListMovableToggles [11].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE12)? true : false;
		ListMovableToggles [12].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE13)? true : false;
		ListMovableToggles [13].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE14)? true : false;
		ListMovableToggles [14].isOn = (movableBit == BitFlags.BIT_STAGE_MOVABLE_TYPE15)? true : false;

		var staticBit = editCellBinary & 0x00F00000;
		ListStaticToggles [0].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TREE1)? true : false;
		ListStaticToggles [1].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TREE2)? true : false;
		ListStaticToggles [2].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_ROCK)? true : false;
		ListStaticToggles [3].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE4)? true : false;
		ListStaticToggles [4].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE5)? true : false;
		ListStaticToggles [5].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE6)? true : false;
		ListStaticToggles [6].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE7)? true : false;
		ListStaticToggles [7].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE8)? true : false;
		ListStaticToggles [8].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE9)? true : false;
		ListStaticToggles [9].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE10)? true : false;
		ListStaticToggles [10].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE11)? true : false;
		ListStaticToggles [11].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE12)? true : false;
		ListStaticToggles [12].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE13)? true : false;
		ListStaticToggles [13].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE14)? true : false;
		ListStaticToggles [14].isOn = (staticBit == BitFlags.BIT_STAGE_STATIC_TYPE15)? true : false;

		var objectBit = editCellBinary & 0x000F0000;
		ListObjectToggles [0].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_MASHROOM)? true : false;
		ListObjectToggles [1].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_MASHROOM_POISON)? true : false;
		ListObjectToggles [2].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_PLANTS1)? true : false;
		ListObjectToggles [3].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_PLANTS2)? true : false;
		ListObjectToggles [4].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_FLOWER1)? true : false;
		ListObjectToggles [5].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_FLOWER2)? true : false;
		ListObjectToggles [6].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_WEED)? true : false;
		ListObjectToggles [7].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_BUD)? true : false;
		ListObjectToggles [8].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE9)? true : false;
		ListObjectToggles [9].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE10)? true : false;
		ListObjectToggles [10].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE11)? true : false;
		ListObjectToggles [11].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE12)? true : false;
		ListObjectToggles [12].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE13)? true : false;
		ListObjectToggles [13].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE14)? true : false;
		ListObjectToggles [14].isOn = (objectBit == BitFlags.BIT_STAGE_OBJECT_TYPE15)? true : false;

		// The floor mask is a full byte while the other kinds use one nibble, so floor constants
		// can use any of bits 8 to 15.
		var floorBit = editCellBinary & 0xFF00;
		ListFloorToggles [0].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_NORMAL)? true : false;
		ListFloorToggles [1].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_STICKY)? true : false;
		ListFloorToggles [2].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_PUDDLE)? true : false;
		ListFloorToggles [3].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE)? true : false;
		ListFloorToggles [4].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_TYPE5)? true : false;
		ListFloorToggles [5].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_TYPE6)? true : false;
		ListFloorToggles [6].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_SLIP)? true : false;
		ListFloorToggles [7].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_SAMECOLOR)? true : false;
		ListFloorToggles [8].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_JUMP)? true : false;
		ListFloorToggles [9].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_HOLE)? true : false;
		ListFloorToggles [10].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_HOLE_INF)? true : false;
		ListFloorToggles [11].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON)? true : false;
		ListFloorToggles [12].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF)? true : false;
		ListFloorToggles [13].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH)? true : false;
		ListFloorToggles [14].isOn = (floorBit == BitFlags.BIT_STAGE_FLOOR_TYPE15)? true : false;

		isPrevent = false;
	}

	/// <summary>
	/// Sets or clears only the player bit; all other bits of the working value stay as they are.
	/// </summary>
	public void OnClickPlayerToggle(bool isOn){
		if (isPrevent) {
			return;
		}

		// In SetZero mode the player toggle is switched back off, and that call clears the bit
		// below.
		if (isOn && (editMode == EditMode.SetZero)) {
			// 全て消すモードの時はトグルon禁止
			PlayerToggle.isOn = false;
			return;
		}

		if (isOn) {
			editCellBinary = editCellBinary | BitFlags.BIT_STAGE_PLAYER;
		} else {
			editCellBinary = editCellBinary & ~BitFlags.BIT_STAGE_PLAYER;
		}

		RenewLabel ();
	}


	/// <summary>
	/// Clears the movable, static and object bits and turns off the static and object toggles, so
	/// the value holds at most one of these three kinds. Unlike the static and object handlers, it
	/// keeps the player bit. The active toggle's GameObject name then picks the constant.
	/// </summary>
	public void OnClickMovableToggle(bool isOn){
		if (isPrevent) {
			return;
		}

		if (isOn && (editMode == EditMode.SetZero)) {
			// 全て消すモードの時はトグルon禁止
			var activeToggle = MovableToggleGroup.ActiveToggles ().FirstOrDefault ();
			activeToggle.isOn = false;
			return;
		}

		editCellBinary = editCellBinary & ~0x0F000000;
		editCellBinary = editCellBinary & ~0x00F00000;

		foreach (var toggle in ListStaticToggles) {
			toggle.isOn = false;
		}

		editCellBinary = editCellBinary & ~0x000F0000;
		foreach (var toggle in ListObjectToggles) {
			toggle.isOn = false;
		}

		// Null when the group has no active toggle, that is, the toggle was switched off. The
		// category then stays cleared, as it also does for a name not listed below.
		var row = MovableToggleGroup.ActiveToggles ().FirstOrDefault ();

		if (row != null) {
			Debug.Log ("Object toggle = " + row.name);
			if (row.name == "MovableType1") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_ROCK;
			} else if(row.name == "MovableType2") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_STICKY1;
			} else if(row.name == "MovableType3") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_STICKY2;
			} else if(row.name == "MovableType4") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_STICKY3;
			} else if(row.name == "MovableType5") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_STICKY4;
			} else if(row.name == "MovableType6") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE6;
			} else if(row.name == "MovableType7") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE7;
			} else if(row.name == "MovableType8") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE8;
			} else if(row.name == "MovableType9") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE9;
			} else if(row.name == "MovableType10") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE10;
			} else if(row.name == "MovableType11") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE11;
			} else if(row.name == "MovableType12") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE12;
			} else if(row.name == "MovableType13") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE13;
			} else if(row.name == "MovableType14") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE14;
			} else if(row.name == "MovableType15") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_MOVABLE_TYPE15;
			}
		}

		RenewLabel ();
	}

	/// <summary>
	/// Clears the static, player, movable and object bits and their toggles before setting the new
	/// static kind, so a static kind never shares a value with the player or another kind.
	/// </summary>
	public void OnClickStaticToggle(bool isOn){
		if (isPrevent) {
			return;
		}

		if (isOn && (editMode == EditMode.SetZero)) {
			// 全て消すモードの時はトグルon禁止
			var activeToggle = StaticToggleGroup.ActiveToggles ().FirstOrDefault ();
			activeToggle.isOn = false;
			return;
		}

		editCellBinary = editCellBinary & ~0x00F00000;
		editCellBinary = editCellBinary & ~BitFlags.BIT_STAGE_PLAYER;
		PlayerToggle.isOn = false;
		editCellBinary = editCellBinary & ~0x0F000000;
		foreach (var toggle in ListMovableToggles) {
			toggle.isOn = false;
		}

		editCellBinary = editCellBinary & ~0x000F0000;
		foreach (var toggle in ListObjectToggles) {
			toggle.isOn = false;
		}

		var row = StaticToggleGroup.ActiveToggles ().FirstOrDefault ();

		if (row != null) {
			Debug.Log ("Object toggle = " + row.name);
			if (row.name == "StaticType1") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TREE1;
			} else if(row.name == "StaticType2") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TREE2;
			} else if(row.name == "StaticType3") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_ROCK;
			} else if(row.name == "StaticType4") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE4;
			} else if(row.name == "StaticType5") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE5;
			} else if(row.name == "StaticType6") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE6;
			} else if(row.name == "StaticType7") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE7;
			} else if(row.name == "StaticType8") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE8;
			} else if(row.name == "StaticType9") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE9;
			} else if(row.name == "StaticType10") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE10;
			} else if(row.name == "StaticType11") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE11;
			} else if(row.name == "StaticType12") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE12;
			} else if(row.name == "StaticType13") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE13;
			} else if(row.name == "StaticType14") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE14;
			} else if(row.name == "StaticType15") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_STATIC_TYPE15;
			}
		}

		RenewLabel ();
	}

	/// <summary>
	/// Mirrors the static handler: an object kind excludes the player, movable and static bits and
	/// turns their toggles off.
	/// </summary>
	public void OnClickObjectToggle(bool isOn){
		if (isPrevent) {
			return;
		}

		if (isOn && (editMode == EditMode.SetZero)) {
			// 全て消すモードの時はトグルon禁止
			var activeToggle = ObjectToggleGroup.ActiveToggles ().FirstOrDefault ();
			activeToggle.isOn = false;
			return;
		}

		editCellBinary = editCellBinary & ~0x000F0000;
		editCellBinary = editCellBinary & ~BitFlags.BIT_STAGE_PLAYER;
		PlayerToggle.isOn = false;
		editCellBinary = editCellBinary & ~0x0F000000;
		foreach (var toggle in ListMovableToggles) {
			toggle.isOn = false;
		}

		editCellBinary = editCellBinary & ~0x00F00000;
		foreach (var toggle in ListStaticToggles) {
			toggle.isOn = false;
		}

		var row = ObjectToggleGroup.ActiveToggles ().FirstOrDefault ();

		if (row != null) {
			Debug.Log ("Object toggle = " + row.name);
			if (row.name == "ObjectType1") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_MASHROOM;
			} else if(row.name == "ObjectType2") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_MASHROOM_POISON;
			} else if(row.name == "ObjectType3") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_PLANTS1;
			} else if(row.name == "ObjectType4") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_PLANTS2;
			} else if(row.name == "ObjectType5") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_FLOWER1;
			} else if(row.name == "ObjectType6") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_FLOWER2;
			} else if(row.name == "ObjectType7") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_WEED;
			} else if(row.name == "ObjectType8") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_BUD;
			} else if(row.name == "ObstacleType9") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE9;
			} else if(row.name == "ObjectType10") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE10;
			} else if(row.name == "ObjectType11") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE11;
			} else if(row.name == "ObjectType12") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE12;
			} else if(row.name == "ObjectType13") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE13;
			} else if(row.name == "ObjectType14") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE14;
			} else if(row.name == "ObjectType15") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_OBJECT_TYPE15;
			}
		}

		RenewLabel ();
	}

	/// <summary>
	/// Floor kinds replace only bits 8 to 15, so they combine with the player, a movable, static or
	/// object kind, and the color byte.
	/// </summary>
	public void OnClickFloorToggle(bool isOn){
		if (isPrevent) {
			return;
		}

		if (isOn && (editMode == EditMode.SetZero)) {
			// 全て消すモードの時はトグルon禁止
			var row = FloorToggleGroup.ActiveToggles ().FirstOrDefault ();
			row.isOn = false;
			return;
		}

		editCellBinary = editCellBinary & ~0xFF00;
		var ro = FloorToggleGroup.ActiveToggles ().FirstOrDefault ();

		if (ro != null) {
			if (ro.name == "FloorType1") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_NORMAL;
			} else if(ro.name == "FloorType2") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_STICKY;
			} else if(ro.name == "FloorType3") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_PUDDLE;
			} else if(ro.name == "FloorType4") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE;
			} else if(ro.name == "FloorType5") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_TYPE5;
			} else if(ro.name == "FloorType6") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_TYPE6;
			} else if(ro.name == "FloorType7") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_SLIP;
			} else if(ro.name == "FloorType8") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_SAMECOLOR;
			} else if(ro.name == "FloorType9") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_JUMP;
			} else if(ro.name == "FloorType10") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_HOLE;
			} else if(ro.name == "FloorType11") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_HOLE_INF;
			} else if(ro.name == "FloorType12") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON;
			} else if(ro.name == "FloorType13") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF;
			} else if(ro.name == "FloorType14") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH;
			} else if(ro.name == "FloorType15") {
				editCellBinary = editCellBinary | BitFlags.BIT_STAGE_FLOOR_TYPE15;
			}
		}

		RenewLabel ();
	}

	/// <summary>
	/// Each mode toggle acts only when turned on, so switching one off leaves editMode as it was.
	/// pEditMode keeps the mode in force before the change, and entering SetZero also clears the
	/// player, floor and object toggles.
	/// </summary>
	public void OnChangeSetZeroToggle(bool isOn){
		if (isOn) {
			pEditMode = editMode;
			editMode = EditMode.SetZero;
			AllToggleOff ();
		} 
	}

	public void OnChangeWriteToggle(bool isOn){
		if (isOn) {
			pEditMode = editMode;
			editMode = EditMode.Write;
		}
	}

	public void OnChangeSearchToggle(bool isOn){
		if (isOn) {
			pEditMode = editMode;
			editMode = EditMode.Search;
		}
	}

	/// <summary>
	/// These three handlers set cellFillMode, which the edge buttons use for the cells they add.
	/// </summary>
	public void OnChangeTypeToggle1(bool isOn){
		if (isOn) {
			cellFillMode = CellFillMode.Zero;
		}
	}

	public void OnChangeTypeToggle2(bool isOn){
		if (isOn) {
			cellFillMode = CellFillMode.FloorBase;
		}
	}

	public void OnChangeTypeToggle3(bool isOn){
		if (isOn) {
			cellFillMode = CellFillMode.Background;
		}
	}

	/// <summary>
	/// The dropdown index becomes the color byte directly. Example: index 5 turns a working value
	/// of 0x0203 into 0x0205.
	/// </summary>
	public void OnDropBoxItemSelected(int dropboxIndex)
	{
		// 最下位を0にして足していくぞ
		editCellBinary = editCellBinary & ~0xFF;
		editCellBinary = editCellBinary | dropboxIndex;

		RenewLabel ();
	}

	/// <summary>
	/// The increase steps of 1, 10 and 100 clamp at 999 (995 + 10 gives 999), and the label always
	/// shows three digits.
	/// </summary>
	public void OnClickIncreaseFileIndexButton(){
		fileIndex ++;
		if (fileIndex > 999) {
			fileIndex = 999;
		}
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	public void OnClickIncrease10FileIndexButton(){
		fileIndex += 10;
		if (fileIndex > 999) {
			fileIndex = 999;
		}
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	public void OnClickIncrease100FileIndexButton(){
		fileIndex += 100;
		if (fileIndex > 999) {
			fileIndex = 999;
		}
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	/// <summary>
	/// The decrease steps clamp at 0: 5 - 10 gives -5, which becomes 0.
	/// </summary>
	public void OnClickDecreaseFileIndexButton(){
		fileIndex--;
		if (fileIndex < 1) {
			fileIndex = 0;
		}
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	public void OnClickDecrease10FileIndexButton(){
		fileIndex -= 10;
		if (fileIndex < 1) {
			fileIndex = 0;
		}
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	public void OnClickDecrease100FileIndexButton(){
		fileIndex -= 100;
		if (fileIndex < 1) {
			fileIndex = 0;
		}
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	public void OnClick0FileIndexButton(){
		fileIndex = 0;
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	public void OnClick999FileIndexButton(){
		fileIndex = 999;
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);
	}

	/// <summary>
	/// Creates one button per cell in row-major order under CellButtonHolder. Each button stores
	/// its column and row in myIndexX and myIndexY, shows the cell value, and gets a PointerClick
	/// entry that calls OnClickCellButton. Callers clear listCellButtons first, because this method
	/// appends and the list is indexed as i * cellWidth + j.
	/// </summary>
	private void MakeCellButtons () {

		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {

				// transform
				Vector3 global = Vector3.zero;
				// clone
				var cellButton = Instantiate (CellButtonPrefab, global, Quaternion.identity) as GameObject;
				cellButton.name = "cellBtn";
				cellButton.transform.SetParent(CellButtonHolder.transform);

				cellButton.GetComponent<CellButton> ().myIndexX = j;
				cellButton.GetComponent<CellButton> ().myIndexY = i;
				cellButton.GetComponent<CellButton> ().SetBinary(field [i][j]);

				EventTrigger trigger = cellButton.AddComponent<EventTrigger>();
				trigger.triggers = new List<EventTrigger.Entry>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;

				entry.callback.AddListener(OnClickCellButton);
				trigger.triggers.Add(entry);

				// Cells are laid out 100 units apart starting at (200, -200), with rows going
				// down. Example: row 1, column 2 lands at (400, -300).
				Vector3 localPosition = new Vector3 (j * 100 + 200, -i * 100 - 200, 0);
				cellButton.GetComponent<RectTransform>().localPosition = localPosition;

				listCellButtons.Add (cellButton);
			}
		}

	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, but the list is cleared at once so new
	/// buttons start at index 0.
	/// </summary>
	private void DestroyCellButtons(){
		
		foreach (var but in listCellButtons) {
			Destroy (but);
		}
		listCellButtons.Clear ();
	}

	/// <summary>
	/// Shows the working value in decimal and in binary split into groups of four. Example: 517 is
	/// shown as "10 0000 0101 ".
	/// </summary>
	private void RenewLabel(){
		valueLabel.text = editCellBinary.ToString ();

		string strBin = System.Convert.ToString(editCellBinary, 2);

		string addSpaced = AddSpaceToString (strBin);

		binaryLabel.text = addSpaced;
	}

	private void DestroyMissonContent(){
		foreach(var mCell in listMissionCells) {
			Destroy (mCell);
		}
		listMissionCells.Clear ();
	}

	/// <summary>
	/// For each color byte, counts the cells whose floor is sticky, puddle or puddle-hole, or whose
	/// movable kind is one of the four sticky kinds. It then creates one mission row per color
	/// under ScrollContent, with the count capped at 6. Callers destroy the old rows first, because
	/// rows are appended to listMissionCells.
	/// </summary>
	private void MakeMissonContent(){

		Dictionary<int, int> colorBinaryCount = new Dictionary<int, int> ();

		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {

				int cellBin = field [i][j];
				int floorBit = (cellBin & 0xFF00);
				int movableBit = (cellBin & 0x0F000000);

				bool isStickyMovable = (movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY1) || 
					(movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY2) || 
					(movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY3) || 
					(movableBit == BitFlags.BIT_STAGE_MOVABLE_STICKY4);

				if ((floorBit == BitFlags.BIT_STAGE_FLOOR_STICKY) || 
					(floorBit == BitFlags.BIT_STAGE_FLOOR_PUDDLE) || 
					(floorBit == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE) ||
					isStickyMovable) {

					// カラー部分
					int colorBit;

					colorBit = cellBin & 0xFF;

					// A sticky movable is always counted as color 3, whatever its own color byte
					// holds.
					if (isStickyMovable) {
						colorBit = 3;
					}

					// 色が１とか２とか
					if (colorBit != 0 && colorBit != 1 && colorBit != 2 && colorBit != 18) {

						// 既にある色なら足して追加する
						if (colorBinaryCount.ContainsKey (colorBit)) {
							int count = colorBinaryCount [colorBit];
							count++;
							colorBinaryCount[colorBit] = count;

						} else {	// ない色なら追加する
							colorBinaryCount.Add (colorBit, 1);
						}

					}
				}
			}
		}

		foreach (var key in colorBinaryCount.Keys) {

			// transform
			Vector3 global = Vector3.zero;
			// clone
			var listCell = Instantiate (UIScrollCellPrefab, global, Quaternion.identity) as GameObject;
			listCell.transform.SetParent(ScrollContent.transform);

			var missionCell = listCell.GetComponent<MissionScrollCell> ();

			int colorNum = colorBinaryCount [key];
			// Example: nine sticky floors of color 5 give one row for color 5 with count 6.
			if (colorNum > 6) {
				colorNum = 6;
			}

			missionCell.SetColorBinay (key ,colorNum);

			listMissionCells.Add (listCell);
		}
	}

	/// <summary>
	/// Applies the loaded counts to rows whose ColorBinary is a key. Rows with no saved count keep
	/// what SetColorBinay gave them.
	/// </summary>
	private void SetMissionSelectedNum(Dictionary<int, int> kSelectedColorBinary) {

		foreach (var mCell in listMissionCells) {
			var msc = mCell.GetComponent<MissionScrollCell> ();

			if (kSelectedColorBinary.ContainsKey(msc.ColorBinary)) {
				msc.SetSelectedColorNum (kSelectedColorBinary [msc.ColorBinary]);
			}
		}
	}

	// 文字列を4つに空白で区切る
	private string AddSpaceToString(string targetStr){

		// The leading length % 4 digits come first so the groups align from the right. "1011010"
		// gives "101 1010 ", and a length divisible by 4 starts with a space: "1010" gives " 1010
		// ".
		int length = targetStr.Length;
		int ruby = length % 4;

		string newStr = targetStr.Substring (0, ruby);
		newStr += " ";

		for (int i = ruby; i < length; i += 4) {
			newStr += targetStr.Substring (i, 4);
			newStr += " ";
		}
		return newStr;
	}

	/// <summary>
	/// Returns true at the first cell with the player bit. Saving requires at least one such cell.
	/// </summary>
	private bool CheckExistPlayer(){
		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				int cellBin = field [i][j];
				if ((cellBin & BitFlags.BIT_STAGE_PLAYER) != 0) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the player bit from every cell, then refreshes every button from field through the
	/// row-major index, so the display matches before the new value is written.
	/// </summary>
	private void RemoveExistPlayer(){

		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				int cellBin = field [i][j];
				if ((cellBin & BitFlags.BIT_STAGE_PLAYER) != 0) {
					Debug.Log ("プレイヤーあるよ");
					cellBin &= ~BitFlags.BIT_STAGE_PLAYER;
					field [i][j] = cellBin;
				}
			}
		}

		for (int i = 0; i < cellHeight; i++) {
			for (int j = 0; j < cellWidth; j++) {
				int index = i * cellWidth + j;
				var cellButton = listCellButtons [index].GetComponent<CellButton> ();
				cellButton.SetBinary (field [i][j]);
			}
		}
	}

	/// <summary>
	/// Restores the stored file index, defaulting to 1 when none is stored.
	/// </summary>
	private void OnEnable() {
		fileIndex = PlayerPrefs.GetInt ("FILE_INDEX", 1);
		FileIndexLabel.text = string.Format("{0:D3}", fileIndex);

	}

	/// <summary>
	/// The index is stored only after a save has succeeded.
	/// </summary>
	private void OnDisable() {

		if (IsBuilded) {
			PlayerPrefs.SetInt ("FILE_INDEX", fileIndex);
			PlayerPrefs.Save ();
		}
	}

}
