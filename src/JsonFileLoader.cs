/*
 * Loads level and stage-select data from Resources as JSON and then, on request, the language
 * file. LoadLevelFiles starts one coroutine per stage; each stores its field grid, mission counts
 * and limit under its stage id. The coroutine that brings the count to Const.NUM_STAGES starts the
 * stage-select load, which fills StageSelectCellManager and PathDataHelper and then raises
 * LoadJsonFilesCompleteAction. LoadLangFile relays the LangFileLoader completion as
 * LoadLangFileCompleteAction. A missing resource logs an error and quits the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using Debug = UnityEngine.Debug;
using MiniJSON;

public class JsonFileLoader : PersistentSingleton<JsonFileLoader>
{
    public System.Action LoadJsonFilesCompleteAction;
    public System.Action LoadLangFileCompleteAction;

	/// <summary>
	/// For each stage id, holds an array of three entries: the int[][] field, a
	/// Dictionary&lt;int,int&gt; of mission color to count, and the int limit.
	/// </summary>
	Dictionary<int, object[]> kLevelsData;
	/// <summary>
	/// Counts the levels parsed so far in the current LoadLevelFiles run; reset to zero when that
	/// run starts.
	/// </summary>
	int loadCnt;

    public LangFileLoader langFileLoader;

    public void Start()
    {
        // LoadLangFile uses the component added here, so this must run before a language load is
        // requested.
        langFileLoader = this.gameObject.AddComponent<LangFileLoader>();
    }

	public void LoadLevelFiles()
    {
        Debug.Log("StageFileManager.LoadLevelFiles Jsonの読み込み開始");
        loadCnt = 0;
        kLevelsData = new Dictionary<int, object[]>();
		for ( int i = 0; i < Const.NUM_STAGES; i++ )
        {
			// The stage index is padded to three digits, so stage 7 reads Levels/007.
			string path = string.Format( "Levels/{0:D3}", i);
            StartCoroutine( LoadLevelJson( i, path ));
		}
	}

    IEnumerator LoadLevelJson( int i, string path )
    {
		// Each coroutine waits one frame before loading. All of them run on the main thread, so
		// the shared loadCnt is updated one at a time.
		yield return null;
        Object stageData = Resources.Load( path );

        if ( stageData == null )
        {
            Debug.LogError( "[FieldManager:LoadLevelJson] " + path + " is not Json Data." );
            Application.Quit();
        }
        else
        {
            object[] datas = new object[3];

            TextAsset data = Instantiate( stageData ) as TextAsset;

            Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(data.text);
            List<object> list = (List<object>)dict["field"];
            List<object> list2 = (List<object>)list[0];

            // Every row is sized from the first row's length, so a shorter row leaves zeros at its
            // end.
            int[][] stageField = new int[list.Count][];
            for (int i2 = 0; i2 < list.Count; i2++)
            {
                stageField[i2] = new int[list2.Count];
            }

            for (int i3 = 0; i3 < list.Count; i3++)
            {
                List<object> hoge1 = (List<object>)list[i3];

                for(int i4 = 0; i4 < hoge1.Count; i4++)
                {
                    stageField[i3][i4] = System.Convert.ToInt32(hoge1[i4]);
                }
            }

            Dictionary<int,int> settingMissions = new Dictionary<int, int>();
            // Missions and limit are read with JsonNode from the same text that MiniJSON parsed
            // for the field grid.
            var root = JsonNode.Parse(data.text);
            foreach (JsonNode item in root["missions"])
            {
                int color = item["color"].Get<int>();
                int count = item["count"].Get<int>();

                // Dictionary.Add throws on a repeated key, so each mission color may appear only
                // once per level.
                settingMissions.Add(color,count);
            }

            int settingLimit = root["limit"].Get<int>();

            datas[0] = stageField;
            datas[1] = settingMissions;
            datas[2] = settingLimit;

            kLevelsData.Add( i, datas );
            loadCnt++;
        }

		// Only the coroutine that makes loadCnt equal Const.NUM_STAGES passes this check, so the
		// stage-select load starts once per run.
		if ( loadCnt == Const.NUM_STAGES )
        {
            Debug.Log("Level Jsonロード完了 = " + loadCnt + ", path = " + path );
            StartCoroutine( LoadStageSelectJson( "StageSelect/StageSelect" ));
		}
	}

    IEnumerator LoadStageSelectJson( string path )
    {
        Debug.Log("StageFileManager stages.json の読み込み開始");
        yield return null;
        Object stageData = Resources.Load( path );

        if ( stageData == null )
        {
            Debug.LogError( "[FieldManager:LoadStageJson] " + path + " is not Json Data." );
            Application.Quit();
        }

        else
        {
            TextAsset data = Instantiate( stageData ) as TextAsset;

            Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(data.text);
            List<object> list = (List<object>)dict["field"];
            List<object> list2 = (List<object>)list[0];

            int[][] stageField = new int[list.Count][];
            for (int i2 = 0; i2 < list.Count; i2++)
            {
                stageField[i2] = new int[list2.Count];
            }

            for (int i3 = 0; i3 < list.Count; i3++)
            {
                List<object> hoge1 = (List<object>)list[i3];

                for(int i4 = 0; i4 < hoge1.Count; i4++)
                {
                    stageField[i3][i4] = System.Convert.ToInt32(hoge1[i4]);
                }
            }

            // The path array is parsed like the field grid: every row is sized by the first row's
            // length.
            List<object> list3 = (List<object>)dict["path"];
            List<object> list4 = (List<object>)list3[0];

            int[][] stageSelectPathIndices = new int[list3.Count][];
            for (int i2 = 0; i2 < list3.Count; i2++)
            {
                stageSelectPathIndices[i2] = new int[list4.Count];
            }

            for(int i3 = 0; i3 < list3.Count; i3++)
            {
                List<object> list5 = (List<object>)list3[i3];
                for(int i4 = 0; i4 < list5.Count; i4++)
                {
                    stageSelectPathIndices[i3][i4] = System.Convert.ToInt32(list5[i4]);
                }

            }

            Debug.Log("これが全パス list2.Count = " + list3.Count);
            Debug.Log("これが全パス stageSelectPathIndices.Length = " + stageSelectPathIndices.Length);
            StageSelectCellManager.InitField( stageField );
            StageSelectCellManager.InitPathIndices( stageSelectPathIndices );

            // Runs after the stage-select cells and path indices are set and before listeners are
            // told the JSON load is done.
            PathDataHelper.InitPathFiled();

            if(LoadJsonFilesCompleteAction != null)
            {
                LoadJsonFilesCompleteAction();
            }
        }
    }

    public void LoadLangFile()
    {
        langFileLoader.LoadCompleteAction += LoadLangFileComplete;
        langFileLoader.StartLoadLanguageJson();
    }

    void LoadLangFileComplete()
    {
        // Unsubscribes before relaying, so each LoadLangFile call relays exactly one completion.
        langFileLoader.LoadCompleteAction -= LoadLangFileComplete;
        LoadLangFileCompleteAction();
    }

    public object[] GetLevelData( int stageId )
    {
		// Returns the three-entry array described for kLevelsData, or null for an id that was not
		// loaded.
		if ( kLevelsData.ContainsKey( stageId ))
        {
			return kLevelsData[stageId];
        }

        return null;
    }
}
