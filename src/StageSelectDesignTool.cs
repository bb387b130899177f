/*
 * Runs a grid painter for a stage-select map and saves it as JSON. The int bit values in field are
 * mirrored by one instantiated button per cell, and painting writes the current tool value into
 * both. StartRecursiveCulc walks from each start cell through adjacent stage cells to build the
 * ordered path, then numbers path and stage ids on the buttons. Save writes field and the path
 * coordinates to Resources/StageSelect/StageSelect.json, and Load reads that resource back,
 * resizes the grid and recomputes the path. The resize buttons rebuild field with a row or column
 * added or removed and then recreate every button.
 */
using UnityEngine;
using System.Collections.Generic; // こいつによって、リスト型を使えるようになる。 
using System.IO;
using MiniJSON;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// field is indexed field[y][x], with cellHeight rows of cellWidth cells. The button list holds one
/// button per cell in row-major order. Any change to field's size must be followed by
/// DestroyCellButtons and MakeCellButtons so the buttons' indices and values match field again.
/// </summary>
public class StageSelectDesignTool : MonoBehaviour
{

    // Widthが入力されているInputフィールド
    public InputField inputCellWidth;

    // Heightが入力されているInputフィールド
    public InputField inputCellHeight;

    // TotalStageNumの表示Label
    public Text TotalStageNumLabel;

    // CurrentのバイナリLabel
    public Text CurrentBinaryLabel;

    // ビルド前の配置図  
    private int[][] field;

    // StageSelectButton を入れておくリスト
    private List<GameObject> listStageSelectButtons;

    // ステージセレクトボタンを入れておくグループ
    public GameObject StageSelectButtonHolder;

    // ステージセレクトボタンの Prefab 
    public GameObject StageSelectButtonPrefab;

    // 選択中のバイナリ
    public int currentBinary;

    // Monolithトグル
    public Toggle MonolithTogggle;

    // ビルドJsonのテンプレート
    private const string JsonTemplate = @"{ ""field"":null, ""path"":null }"; // field には配置図を、path にはパスをビルドします。

    // パスIdの値を格納するためのデータ構造
    public List<Vector2> listPathIndex;

    // パスIdの計算を行った場所をチェックするバイナリ
    private bool[][] bCalcField;

    // セルの幅
    private int cellWidth = 1;

    // セルの高さ
    private int cellHeight = 1;

    // override
    void Start(){

        // セル幅と高さの初期化
        inputCellWidth.text  = 10.ToString();
        inputCellHeight.text = 5.ToString();
        // The grid size is read back from the input boxes just filled, so Start builds a grid 10
        // cells wide and 5 high.
        cellWidth  = int.Parse(inputCellWidth.text);
        cellHeight = int.Parse(inputCellHeight.text);

        // リストの初期化
        listStageSelectButtons = new List<GameObject>();

        field = new int[cellHeight][];
        for(int i=0; i<cellHeight; i++){
            field[i] = new int[cellWidth];
        }

        // Cells are filled explicitly with BIT_PATH_STATE_NONE rather than relying on the array's
        // default value.
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                field[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }

        // セルボタンを並べる
        MakeCellButtons();

        // StageSelectTotal
        CalcTotalStageNum();
    }

    // OnClick Save Button
    public void OnClickSaveButton()
    {
        // エラー処理
        if(field == null || (field != null && field.Length == 0)){
            // Besides a null field, this also refuses a grid made with a height of 0, which has no
            // rows.
            Debug.LogWarning("Can't Build. Because field is null.");
            return;
        } 

        // listPathIndex is only assigned in StartRecursiveCulc, so it is recomputed here from
        // field; a clear, make or resize since the last click would leave it stale.
        StartRecursiveCulc();
        // Each Vector2 becomes a two-element [x, y] int pair in path order; for example, (3, 1) is
        // written as [3,1].
        int num = listPathIndex.Count;
        int[][] pathIndex = new int[num][];
        for(int i=0; i<num; i++){
            Vector2 orgPath = listPathIndex[i];

            // 型を合わせながらVect2をint配列に変換
            pathIndex[i]= new int[2];
            pathIndex[i][0] = (int)orgPath.x;
            pathIndex[i][1] = (int)orgPath.y;
        }

        // Jsonファイルのデシリアライズ
        Dictionary<string, object> json = Json.Deserialize(JsonTemplate) as Dictionary<string, object>;

        // フィールド情報を加える
        json["field"] = field;

        // パス情報を加える
        json["path"] = pathIndex;

        // シリアライズしてjson文字列を出力
        string serialized = Json.Serialize(json);

        // ディレクトリが無かったら作っとく
        string path = Application.dataPath + "/Resources/StageSelect";
        // Application.dataPath plus /Resources is a Resources folder under the project's assets in
        // the editor, which is how OnClickLoadButton can find the file as StageSelect/StageSelect.
        if(!Directory.Exists(path)){
            Directory.CreateDirectory(path);
        }

        // ファイルパスを指定
        string filePath = path+"/StageSelect.json";

        // ファイルに書き出す
        File.WriteAllText(filePath, serialized);

        // Logged only after File.WriteAllText has returned; that call replaces any earlier file at
        // the same path.
        Debug.Log("BUILD SUCCEED.");
    }

    // OnClick Load Button
    public void OnClickLoadButton()
    {
        // ビルドで吐いたテキストファイルを読み込む
        string filePath = "StageSelect/StageSelect";
        // Resources.Load takes the path below a Resources folder without the .json extension, so
        // this names the file that Save writes.
        UnityEngine.Object text = Resources.Load(filePath);
        if (text != null){
            TextAsset instTxt = UnityEngine.Object.Instantiate(text) as TextAsset;

            // json 変数にビルドした内容が変えるよ！
            Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(instTxt.text);

            // フィールドをロードして、反映
            List<object> fields = (List<object>)json[ "field" ];

            // Every row is sized to the length of row 0. The parsed numbers come back as objects,
            // so Convert.ToInt32 turns each one into an int.
            List<object> items0 = (List<object>)fields[0];
            field = new int[fields.Count][];
            for(int i=0; i < fields.Count; i++){
                field[i] = new int[items0.Count];
            }

            for(int i=0; i < fields.Count; i++)
            {
                List<object> items = (List<object>)fields[i];
                for(int j=0; j < items.Count; j++)
                {
                    field[i][j] = Convert.ToInt32(items[j]);
                }
            }

            // フィールド情報を元に、セルボタンを並べ直す
            cellHeight = field.Length;
            // The grid size comes from the loaded data; for example, 5 rows of 10 give cellHeight
            // 5 and cellWidth 10, and the input boxes are updated to match.
            cellWidth  = field[0].Length;

            // テキストボックスを更新
            inputCellWidth.text  = cellWidth.ToString();
            inputCellHeight.text = cellHeight.ToString();

            // セルボタンを並べ直す
            DestroyCellButtons();
            // Made after DestroyCellButtons has emptied the list, so the list again has exactly
            // one button per loaded cell, each showing its loaded value.
            MakeCellButtons();
            CalcTotalStageNum();

            

            // パスをロードして、リスト反映
            List<object> paths = (List<object>)json[ "path" ];

            // An empty "path" array has no row 0. The pathIndex array built from it is never used,
            // because the path is recomputed from field afterwards.
            List<object> items02 = paths.Count > 0 ? (List<object>)paths[0] : null;
            int[][] pathIndex = new int[paths.Count][];
            for(int i=0; i < paths.Count; i++){
                pathIndex[i] = new int[items02.Count];
            }

            for(int i=0; i < paths.Count; i++)
            {
                List<object> items = (List<object>)paths[i];
                Debug.Log ("items.Count = "+items.Count);
                for(int j=0; j < items.Count; j++)
                {
                    pathIndex[i][j] = Convert.ToInt32(items[j]);
                }
            }

            // パス情報を再計算 & 表示
            StartRecursiveCulc();

        }else{
            // A missing resource only logs a warning and leaves the current grid and buttons as
            // they were.
            Debug.LogWarning("Can't Load. Resources/"+filePath+" is NULL.");
        }
    }

    // StageSelectButton を並べる
    private void MakeCellButtons(){

        // 場所の指定用
        int countX = 0;

        // Buttons are created row by row, left to right, and appended, so the list is in row-major
        // order. The list is not emptied here, so callers other than Start must call
        // DestroyCellButtons first.
        for(int j=0; j<cellHeight; j++){
            for(int i=0; i<cellWidth; i++){

                // 生成する場所 
                // とりあえず、基準点は (0, 0) にセット
                Vector3 position = Vector3.zero;

                // StageSelectButtonを生成
                GameObject stageSelectBtnObj = GameObject.Instantiate(
                    StageSelectButtonPrefab, 
                    position, 
                    Quaternion.identity 
                );
                stageSelectBtnObj.name = "stageBtn";
                stageSelectBtnObj.transform.SetParent(StageSelectButtonHolder.transform);

                // ステージボタンにIndexを格納しとく
                StageSelectButton stageSelectButtonInstance = stageSelectBtnObj.GetComponent<StageSelectButton>();
                // Each button stores its column in myIndexX and its row in myIndexY, which
                // StartRecursiveCulc matches against listPathIndex. It starts with the cell's
                // value from field.
                stageSelectButtonInstance.myIndexX = i;
                stageSelectButtonInstance.myIndexY = j;
                stageSelectButtonInstance.SetBinary(field[j][i]);
                stageSelectButtonInstance.Tool = this;

                // EventTriggerを追加
                EventTrigger eventTrigger = stageSelectBtnObj.AddComponent<EventTrigger> ();
                // A click on the cell calls OnStageSelectBtnClick, which paints the cell and
                // recomputes the path.
                eventTrigger.triggers = new List<EventTrigger.Entry>();
                EventTrigger.Entry entry1 = new EventTrigger.Entry();
                entry1.eventID = EventTriggerType.PointerClick;
                entry1.callback.AddListener(OnStageSelectBtnClick);
                eventTrigger.triggers.Add(entry1);

                // 場所を指定
                Vector3 position2 = new Vector3 (i * 100 + 200, -j * 100 - 200, 0);
                // Set after SetParent, so the position is relative to the holder. Cells are 100
                // units apart from an offset of 200, and rows go downward: column 2, row 1 lands
                // at (400, -300).
                stageSelectBtnObj.GetComponent<RectTransform>().localPosition = position2;

                // リストに追加しておく
                listStageSelectButtons.Add(stageSelectBtnObj);
            }    
        }   
    }

    // ループさせてパスIdの計算する
    public void StartRecursiveCulc(){

        // Rebuilds listPathIndex from field and renumbers the buttons. Every path id is cleared
        // first, so a cell that has left the path loses its old number.
        Debug.Log("StartRecursiveCulc");

        // 1.IDを全部リセットしておく
        foreach(GameObject stageBtnObj in listStageSelectButtons)
        {
            StageSelectButton stageBtn = stageBtnObj.GetComponent<StageSelectButton>();
            stageBtn.ClearPathId();
        }

        // パスを保持しておくリスト
        listPathIndex = new List<Vector2>();

        // パスを計算したかどうかチェック
        bCalcField = new bool[cellHeight][];
        // A fresh visited grid is made on each run, so cells reached in an earlier run can be
        // visited again.
        for(int i=0; i<cellHeight; i++){
            bCalcField[i] = new bool[cellWidth];
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                bCalcField[i][j] = false;
            }
        }

        // 2. スタート地点探して、スタート地点があったら再帰的に計算する
        for(int y=0; y<cellHeight; y++){
            for(int x=0; x<cellWidth; x++){
                // Start cells are found in row-major order, and each one begins its own chain.
                // Marking the start visited keeps it out of the walk if it also carries the stage
                // bit.
                if( (field[y][x] & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
                    listPathIndex.Add(new Vector2(x, y));
                    bCalcField[y][x] = true;
                    CalcPathIdRecursively(x, y);
                }
            }
        }

        // 3. ゴール地点は他のボタンが計算し終わったら最後に追加する
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                // Goals are appended after all chains, whether or not a chain ends beside them, so
                // they come after every start and stage cell in the list.
                if( (field[i][j] & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
                    listPathIndex.Add(new Vector2(j, i));
                    bCalcField[i][j] = true;
                }
            }
        }

        // 4.パスIDをボタンオブジェクトに反映
        int cntPath = 0;
        // Path ids count every start, stage and goal cell in list order, while stage ids count
        // only stage cells. Example: start (0,0), stages (1,0) and (2,0), and goal (3,0) give path
        // ids 0 to 3, and stage ids 0 and 1 for the two stages.
        int stageId = 0;
        foreach(Vector2 path in listPathIndex)
        {
            foreach(GameObject stageBtnObj in listStageSelectButtons)
            {
                // とりあえずボタンを取得
                StageSelectButton stageBtn = stageBtnObj.GetComponent<StageSelectButton>();

                // スタートとゴールだったら反映
                if( (stageBtn.myBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0 ||
                    (stageBtn.myBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL)  != 0 ||
                    (stageBtn.myBinary & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0 ){
                    // Matching reads the button's myBinary rather than field. Painting writes the
                    // two together, which keeps them equal.
                    if(path.x == stageBtn.myIndexX && path.y == stageBtn.myIndexY){
                        stageBtn.SetPathId(cntPath);
                        cntPath++;
                    }
                }

                // ステージマスだったら
                if( (stageBtn.myBinary & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0){
                    if(path.x == stageBtn.myIndexX && path.y == stageBtn.myIndexY){
                        Debug.Log("stageId = "+stageId);
                        stageBtn.SetStageId(stageId);
                        stageId++;
                    }
                }
            }
        }

        Debug.Log ("StageId is "+stageId);

        // 5.フィールドをボタンオブジェクトから更新
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                // For each stage cell, the matching button's myBinary is copied back into field
                // after the ids are set, so Save writes the button's value for those cells.
                if( (field[i][j] & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0){
                    foreach(GameObject stageBtnObj in listStageSelectButtons)
                    {
                        StageSelectButton stageBtn = stageBtnObj.GetComponent<StageSelectButton>();
                        if(stageBtn.myIndexX == j && stageBtn.myIndexY == i){
                            field[i][j] = stageBtn.myBinary;
                        }
                    }
                }
            }
        }
    }

    // 再帰処理してパスを求める
    private void CalcPathIdRecursively(int tx, int ty){

        // Extends the chain one cell per call. Neighbours are tried in the order north, south,
        // east, west, and only the first unvisited stage cell is added and followed, so a fork
        // yields one branch. The walk stops when no neighbour qualifies, and a goal without the
        // stage bit is never entered.
        Debug.Log ("CalcPathIdRecursively tx = "+tx+", ty = "+ty);


        // 四方の場所
        int east  = tx+1; // right
        int west  = tx-1; // left
        int north = ty-1; // top
        // The south and east bounds use field's row count and the length of row 0, which match
        // cellHeight and cellWidth while field stays rectangular.
        int south = ty+1; // bottom

        // if up && binary is stageMasu
        if(north >= 0 && (field[north][tx] & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0 && !bCalcField[north][tx]){
            // Example: from a start at (2,2) with stages at (2,3) and (3,2), south is tried before
            // east, so (2,3) is added first. (3,2) is reached only if the chain later passes
            // beside it.
            listPathIndex.Add(new Vector2(tx, north));
            bCalcField[north][tx] = true;
            CalcPathIdRecursively(tx, north);
        } 
        // if down && binary is stageMasu
        else if(south < field.Length && (field[south][tx] & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0 && !bCalcField[south][tx]){
            listPathIndex.Add(new Vector2(tx, south));
            bCalcField[south][tx] = true;
            CalcPathIdRecursively(tx, south);
        } 
        // if right && binary is stageMasu
        else if(east < field[0].Length && (field[ty][east] & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0 && !bCalcField[ty][east]){
            listPathIndex.Add(new Vector2(east, ty));
            bCalcField[ty][east] = true;
            CalcPathIdRecursively(east, ty);
        } 
        // if left &&  binary is stageMasu
        else if(west >= 0 && (field[ty][west] & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0 && !bCalcField[ty][west]){
            listPathIndex.Add(new Vector2(west, ty));
            bCalcField[ty][west] = true;
            CalcPathIdRecursively(west, ty);
        } 
    }   

    // ステージセレクトボタンが押された時の処理
    private void OnStageSelectBtnClick(BaseEventData eventData){
        // The button is found through eventData.selectedObject, the event system's selected
        // object. Unlike OnStageSelectPointerDown, this does not remove an existing start or goal
        // before writing.
        StageSelectButton CurrentStageSelectButton = eventData.selectedObject.GetComponent<StageSelectButton>();
        field[CurrentStageSelectButton.myIndexY][CurrentStageSelectButton.myIndexX] = currentBinary;
        CurrentStageSelectButton.SetBinary(
            currentBinary
        );

        // ステージセレクト総数を計算
        CalcTotalStageNum();

        // パスを計算してリストの格納
        StartRecursiveCulc();
    }

    // ステージセレクトボタン: マウスダウン
    public void OnStageSelectPointerDown(StageSelectButton stageBtn){

        // A start or goal being painted first clears every existing cell of that kind, so this
        // cell ends up as the only one. The clearing must come before the write, or the new cell
        // would be wiped as well.
        if((currentBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
            DeleteStartBinary();
        }

        if((currentBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
            DeleteGoalBinary();
        }
        
        // The path is not recomputed here. OnStageSelectPointerUp does it once when the press
        // ends, so a drag can paint many cells before a single recalculation.
        field[stageBtn.myIndexY][stageBtn.myIndexX] = currentBinary;
        stageBtn.SetBinary(
            currentBinary
        );

        // ステージセレクト総数を計算
        CalcTotalStageNum();
    }

    // スタートバイナリを削除する
    private void DeleteStartBinary(){

        // フィールドの掃除
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                // The whole cell is reset to BIT_PATH_STATE_NONE, not just the start bit, so any
                // direction or monolith bits on it are cleared too. The buttons are reset the same
                // way to stay in step with field.
                if( (field[i][j] & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
                    field[i][j] = BitFlags.BIT_PATH_STATE_NONE;
                }
            }
        }


        // ステージセレクトボタンの掃除
        foreach(GameObject stageBtnObj in listStageSelectButtons)
        {
            if( (stageBtnObj.GetComponent<StageSelectButton>().myBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0){
                stageBtnObj.GetComponent<StageSelectButton>().SetBinary(
                    BitFlags.BIT_PATH_STATE_NONE
                );  
            }
                
        }
    }

    // ゴールバイナリを削除する
    private void DeleteGoalBinary(){

        // フィールドの掃除
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                // Same whole-cell reset as DeleteStartBinary, keyed on the goal bit.
                if( (field[i][j] & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
                    field[i][j] = BitFlags.BIT_PATH_STATE_NONE;
                }
            }
        }


        // ステージセレクトボタンの掃除
        foreach(GameObject stageBtnObj in listStageSelectButtons)
        {
            if( (stageBtnObj.GetComponent<StageSelectButton>().myBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0){
                stageBtnObj.GetComponent<StageSelectButton>().SetBinary(
                    BitFlags.BIT_PATH_STATE_NONE
                );  
            }
            
        }
    }

    // ステージセレクトボタン: マウスアップ
    public void OnStageSelectPointerUp(StageSelectButton stageBtn){

        // パスを計算してリストの格納
        StartRecursiveCulc();
    }

    // ステージセレクトボタン: マウスエンター
    public void OnStageSelectPointerEnter(StageSelectButton stageBtn){

        // Lets the user paint while dragging. IsTouch is driven by Update from the left mouse
        // button.
        // Each cell entered is painted as a press paints it, keeping one start and one goal.
        if(IsTouch == true){
            OnStageSelectPointerDown(stageBtn);
        }
    }

    // onCLickMake
    public void OnClickMakeButton(){
        // A non-numeric or negative entry in the width or height field is refused before the
        // buttons are destroyed.
        int w, h;
        if(!int.TryParse(inputCellWidth.text, out w) || !int.TryParse(inputCellHeight.text, out h) || w < 0 || h < 0){
            Debug.LogWarning("Can't Make. Because width or height is not a number of cells.");
            return;
        }
        // A width or height of 0 passes the check and gives an empty grid; with a height of 0,
        // OnClickSaveButton later refuses to save.
        DestroyCellButtons();

        // 新しく入力された数を更新
        cellWidth  = w;
        cellHeight = h;

        // The new grid starts empty and earlier cells are discarded, unlike the add and remove
        // buttons, which copy them across.
        field = new int[cellHeight][];
        for(int i=0; i<cellHeight; i++){
            field[i] = new int[cellWidth];
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                field[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }

        // セルボタンを並べる
        MakeCellButtons();
    }

    // CLickClearPath
    public void OnClickClearPathButton(){
        // Resets every cell in field and every button to BIT_PATH_STATE_NONE, and clears each
        // button's path id.
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                field[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }  

        foreach(GameObject stageBtnObj in listStageSelectButtons)
        {
            stageBtnObj.GetComponent<StageSelectButton>().ClearPathId();
            stageBtnObj.GetComponent<StageSelectButton>().SetBinary(
                BitFlags.BIT_PATH_STATE_NONE
            );
        }  
    }

    // ステージセレクトの総数を計算
    private void CalcTotalStageNum(){
        // Counts only cells with the stage bit, so start and goal cells add nothing unless they
        // also carry it. A start, three stages and a goal show Total Stage Num : 3.
        int total = 0;
        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                if( (field[i][j] & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0){
                    total ++;
                }
            }
        }  

        TotalStageNumLabel.text = "Total Stage Num : " + total.ToString();
    }

    // start 0 トグル
    public void OnChangeStart0Toggle(bool isOn){
        if(isOn){
            // The monolith toggle is turned off first: if that change fires
            // OnChangeMonolithToggle, it acts on the old value, which the next line replaces. Each
            // kind toggle sets exactly one kind bit and one direction bit.
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_START;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION0;
        }
        // RenewLabel also runs when isOn is false, so turning a toggle off leaves currentBinary
        // unchanged and only redraws the label.
        RenewLabel();
    }

    // start 1 トグル
    public void OnChangeStart1Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_START;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION1;
        }
        RenewLabel();
    }

    // start 2 トグル
    public void OnChangeStart2Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_START;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION2;
        }
        RenewLabel();
    }

    // start 3 トグル
    public void OnChangeStart3Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_START;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION3;
        }
        RenewLabel();
    }

    // Goal 0 トグル
    public void OnChangeGoal0Toggle(bool isOn){

        Debug.Log("OnChangeGoal0Toggle isOn = "+isOn);

        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_GOAL;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION0;
        }
        RenewLabel();
    }

    // Goal 1 トグル
    public void OnChangeGoal1Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_GOAL;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION1;
        }
        RenewLabel();
    }

    // Goal 2 トグル
    public void OnChangeGoal2Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_GOAL;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION2;
        }
        RenewLabel();
    }

    // Goal 3 トグル
    public void OnChangeGoal3Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_GOAL;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION3;
        }
        RenewLabel();
    }

    // stage 0 トグル
    public void OnChangeStage0Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            // Stage values accept six directions, 0 to 5, while start and goal toggles offer four.
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_STAGE;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION0;
        }
        RenewLabel();
    }

    // stage 1 トグル
    public void OnChangeStage1Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_STAGE;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION1;
        }
        RenewLabel();
    }

    // stage 2 トグル
    public void OnChangeStage2Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_STAGE;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION2;
        }
        RenewLabel();
    }

    // stage 3 トグル
    public void OnChangeStage3Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_STAGE;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION3;
        }
        RenewLabel();
    }

    // stage 4 トグル
    public void OnChangeStage4Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_STAGE;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION4;
        }
        RenewLabel();
    }

    // stage 5 トグル
    public void OnChangeStage5Toggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            currentBinary = BitFlags.BIT_TOOL_STAGESELECT_STAGE;
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_DIRECTION5;
        }
        RenewLabel();
    }

    // Monolith トグル
    public void OnChangeMonolithToggle(bool isOn){
        if(isOn){
            // Only the monolith bit is added or removed, so it combines with whatever kind and
            // direction is selected. Choosing a kind afterwards turns this toggle off again.
            currentBinary = currentBinary | BitFlags.BIT_TOOL_STAGESELECT_MONOLITH;
        }else{
            // 論理和からmonolithバイナリを抜く
            currentBinary = currentBinary & ~BitFlags.BIT_TOOL_STAGESELECT_MONOLITH;
        }
        RenewLabel();
    }

    // none トグル
    public void OnChangeNoneToggle(bool isOn){
        if(isOn){
            MonolithTogggle.isOn = false;
            // Painting with this value erases a cell, including a start, goal or stage already
            // there.
            currentBinary = BitFlags.BIT_PATH_STATE_NONE;
        }
        RenewLabel();
    }

    // currentBinaryに、既にモノリスがあるかチェック
    private void CheckMonolithExist()
    {
        if((currentBinary & 0xF000) > 0x0FFF){
            // 12ビット目までの数字を取る
            int checkMonolithBit = currentBinary >> 12;
            if(checkMonolithBit == 1){
                currentBinary = BitFlags.BIT_TOOL_STAGESELECT_MONOLITH;
            }else if(checkMonolithBit == 2){
                currentBinary = BitFlags.BIT_TOOL_STAGESELECT_MONOLITH;
            }
        }else{
            currentBinary = BitFlags.BIT_PATH_STATE_NONE;
        }
    }

    // currentIndexラベルの更新
    private void RenewLabel(){

        string resultStr = System.Convert.ToString(currentBinary, 2);

        // string の累乗数チェック そして setSpace
        string binaryStr = AddSpaceToString(resultStr);

        CurrentBinaryLabel.text = "Binary : " + binaryStr;
    }

    // ４つ単位で文字列にスペースを入れる
    private string AddSpaceToString(string targetStr){
        int strLength = targetStr.Length;
        int quotientCnt = strLength / 4;
        int remainder   = strLength % 4;

        // The leftover high-order digits go first, then groups of four. "1011010" (7 digits,
        // remainder 3) becomes "101 1010 ", while "10100000" (remainder 0) gives an empty first
        // part and becomes " 1010 0000 ".
        string resultStr = targetStr.Substring(0, remainder);
        resultStr += " ";
        for(int i=remainder; i<strLength; i+=4){
            resultStr += targetStr.Substring(i, 4);
            resultStr += " ";
        }
        return resultStr;
    }

    // タッチフラグ
    public bool IsTouch;

    // Update
    void Update(){
        // IsTouch follows the left mouse button anywhere on screen, so painting by hovering only
        // happens while that button is held.
        if(Input.GetMouseButtonDown(0)){
            IsTouch = true;
        }
        if(Input.GetMouseButtonUp(0)){
            IsTouch = false;
        }
    }

    // ボタンを全部消す 
    private void DestroyCellButtons(){
        foreach(GameObject stageBtnObj in listStageSelectButtons)
        {
            // Destroy removes the objects only at the end of the frame. The list is cleared at
            // once, so MakeCellButtons starts from an empty list.
            GameObject.Destroy(stageBtnObj);
        }    
        listStageSelectButtons.Clear();
    }

    // 右に一マス追加する
    public void OnAddRightButtonClick(){

        /* 一時的に保存しておく */
        int[][] tempArray = new int[cellHeight][];
        // Copies field into an array one column wider, with the new right column empty. Every old
        // cell keeps its x and y, so a 10 by 5 grid becomes 11 by 5.
        for(int i=0; i<cellHeight; i++){
            tempArray[i] = new int[cellWidth + 1];
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth + 1; j++){
                tempArray[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i][j] = field[i][j];
            }
        }

        /* 右に一つ追加する */
        cellWidth ++;
        inputCellWidth.text = cellWidth.ToString();
        field = tempArray;

        /* ボタンを並べ直す */
        DestroyCellButtons();
        MakeCellButtons();
    }

    // 右から一マス消す
    public void OnRemoveRightButtonClick(){

        // At least one column is kept. The rightmost column's cells are dropped, even if they hold
        // a start or goal.
        if(cellWidth == 1){
            Debug.LogWarning("Can't Remove Right, Bacause cellWidth is too small.");
            return;
        }

        int[][] tempArray = new int[cellHeight][];
        for(int i=0; i<cellHeight; i++){
             tempArray[i] = new int[cellWidth - 1];
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth - 1; j++){
                tempArray[i][j] = field[i][j];
            }
        }

        cellWidth--;
        inputCellWidth.text = cellWidth.ToString();
        field = tempArray;

        DestroyCellButtons();
        MakeCellButtons();
    }

    // 下に一マス追加する
    public void OnAddBottomButtonClick(){

        /* 一時的に保存しておく */
        int[][] tempArray = new int[cellHeight + 1][];
        // Like adding a column on the right, but an empty row is appended at the bottom instead.
        for(int i=0; i<cellHeight + 1; i++){
            tempArray[i] = new int[cellWidth];
        }

        for(int i=0; i<cellHeight + 1; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i][j] = field[i][j];
            }
        }

        /* 下に一つ追加する */
        cellHeight++;
        inputCellHeight.text = cellHeight.ToString();
        field = tempArray;

        /* ボタンを並べ直す */
        DestroyCellButtons();
        MakeCellButtons();
    }

    // 下から一マス消す
    public void OnRemoveBottomButtonClick(){

        // At least one row is kept, and the bottom row is discarded.
        if(cellHeight == 1){
            Debug.LogWarning("Can't Remove Bottom, Bacause cellHeight is too small.");
            return;
        }

        int[][] tempArray = new int[cellHeight - 1][];
        for(int i=0; i<cellHeight - 1; i++){
             tempArray[i] = new int[cellWidth];
        }

        for(int i=0; i<cellHeight - 1; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i][j] = field[i][j];
            }
        }

        cellHeight--;
        inputCellHeight.text = cellHeight.ToString();
        field = tempArray;

        DestroyCellButtons();
        MakeCellButtons();
    }

    // 左に一マス追加する
    public void OnAddLeftButtonClick(){

        /* 一時的に保存しておく */
        int[][] tempArray = new int[cellHeight][];
        for(int i=0; i<cellHeight; i++){
            tempArray[i] = new int[cellWidth + 1];
        }

        for(int i=0; i<cellHeight; i++){
            for(int j=0; j<cellWidth + 1; j++){
                tempArray[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }

        // Old column j moves to j + 1 and column 0 starts empty, so every cell's x grows by one: a
        // row [A, B] becomes [NONE, A, B].
        for(int i=0; i<cellHeight; i++){
            for(int j=1; j<cellWidth + 1; j++){
                tempArray[i][j] = field[i][j - 1];
            }
        }

        /* columnに一つ追加する */
        cellWidth ++;
        inputCellWidth.text = cellWidth.ToString();
        field = tempArray;

        /* ボタンを並べ直す */
        DestroyCellButtons();
        MakeCellButtons();
    }

    // 左から一マス消す
    public void OnRemoveLeftButtonClick(){

        if(cellWidth == 1){
            Debug.LogWarning("Can't Remove Left, Bacause cellWidth is too small.");
            return;
        }

        int[][] tempArray = new int[cellHeight][];
        for(int i=0; i<cellHeight; i++){
            tempArray[i] = new int[cellWidth - 1];
        }

        for(int i=0; i<cellHeight; i++){
            // Column 0 is dropped and column j moves to j - 1, so a row [A, B, C] becomes [B, C].
            for(int j=1; j<cellWidth; j++){
                tempArray[i][j - 1] = field[i][j];
            }
        }

        cellWidth--;
        inputCellWidth.text = cellWidth.ToString();
        field = tempArray;

        DestroyCellButtons();
        MakeCellButtons();
    }

    // 上に一マス追加する
    public void OnAddTopButtonClick(){

        /* 一時的に保存しておく */
        int[][] tempArray = new int[cellHeight + 1][];
        for(int i=0; i<cellHeight+1; i++){
            tempArray[i] = new int[cellWidth];
        }

        for(int i=0; i<cellHeight+1; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i][j] = BitFlags.BIT_PATH_STATE_NONE;
            }
        }

        // Old row i moves to i + 1 and row 0 starts empty, so each cell's y grows by one and its
        // rebuilt button sits 100 units lower.
        for(int i=1; i<cellHeight+1; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i][j] = field[i - 1][j];
            }
        }

        /* 上に一つ追加する */
        cellHeight++;
        inputCellHeight.text = cellHeight.ToString();
        field = tempArray;

        /* ボタンを並べ直す */
        DestroyCellButtons();
        MakeCellButtons();
    }

    // 上から一マス消す
    public void OnRemoveTopButtonClick(){

        if(cellHeight == 1){
            Debug.LogWarning("Can't Remove Top, Bacause cellHeight is too small.");
            return;
        }

        int[][] tempArray = new int[cellHeight - 1][];
        for(int i=0; i<cellHeight-1; i++){
            tempArray[i] = new int[cellWidth];
        }

        // Row 0 is dropped and every other row moves up by one. The height check above keeps at
        // least one row.
        for(int i=1; i<cellHeight; i++){
            for(int j=0; j<cellWidth; j++){
                tempArray[i - 1][j] = field[i][j];
            }
        }

        cellHeight--;
        inputCellHeight.text = cellHeight.ToString();
        field = tempArray;

        DestroyCellButtons();
        MakeCellButtons();
    }
}
