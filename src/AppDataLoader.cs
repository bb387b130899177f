/*
 * Runs the app's start-up load as a chain of callbacks. StartLoadAppData restores saved data,
 * builds the object pools and warms up the audio, then asks JsonFileLoader for the level and
 * stage-select JSON. When that reports completion, the language file is requested, and when that
 * finishes isDataLoaded is set and OnLoadAppDataCompleteHandler fires. RestartLoadAppData is a
 * shorter, synchronous path that reloads saved data and path data and fires the same handler
 * without touching pools or JSON.
 */
using UnityEngine;
using MoreMountains.Tools;
using Debug = UnityEngine.Debug;

public class AppDataLoader : PersistentSingleton<AppDataLoader>
{
    JsonFileLoader jsonFileLoader;
    [SerializeField]
    bool isDataLoaded;

	/// <summary>
	/// Invoked on every path that finishes: already loaded, after the language file, or at the end
	/// of RestartLoadAppData.
	/// </summary>
	public System.Action OnLoadAppDataCompleteHandler;

    /// <summary>
    /// アプリデータ読み込みスタート
    /// </summary>
	public void StartLoadAppData()
	{
		Debug.Log( "AppDataLoader すべてのファイル読み込み開始します" );

        // A second call after a finished load skips all set-up and reports completion at once, so
        // pools and loader subscriptions are not created twice.
        if(isDataLoaded)
        {
            Debug.LogWarning( "AppDataLoader データは読み込み済みです");
            OnLoadAppDataCompleteHandler();
            return;
        }

        DataManager.Instance.gameObject.name = "DataManager";
        this.gameObject.name = "AppDataLoader";

        // Saved data loads first because it sets DataManager.SelectedLanguage, which
        // LangFileLoader later reads to choose the language file.
        PrefsDataManager.LoadPlayerPrefsData();

        StageDataManager.InitCellData();
        DataManager.Instance.SetSelectedStageId( StageDataManager.GetClearedStageId() );

        StageIndexUtil.Init();

		FloorObject.Pool           = new PoolManager<FloorObject>( "FloorPrefab", 128, transform );
		StageSelectTileObject.Pool = new PoolManager<StageSelectTileObject>( "StageSelectTilePrefab", 150, transform );
		MovableCubeObject.Pool     = new PoolManager<MovableCubeObject>( "MovableCubePrefab", 4, transform );
		StaticCubeObject.Pool      = new PoolManager<StaticCubeObject>( "StaticCubePrefab", 4, transform );
		HoleObject.Pool            = new PoolManager<HoleObject>( "HolePrefab", 4, transform );
		HoleInfObject.Pool         = new PoolManager<HoleInfObject>( "HoleInfPrefab", 4, transform );
		FillDeadFaceTile.Pool      = new PoolManager<FillDeadFaceTile>( "FillDeadFaceTilePrefab", 50, transform );
		UIClearParticleObject.Pool = new PoolManager<UIClearParticleObject>( "UIClearParticlePrefab", 16, transform );
		UIIndicatorParticleObject.Pool = new PoolManager<UIIndicatorParticleObject>("UIIndicatorParticlePrefab", 16, transform);
		MonolithObject.Pool        = new PoolManager<MonolithObject>( "MonolithPrefab", 1, transform );
		PuddleParticleObject.Pool  = new PoolManager<PuddleParticleObject>( "PuddleParticlePrefab", 3, transform );
		EnegyBarScrapObject.Pool   = new PoolManager<EnegyBarScrapObject>( "EnergyBarScrapPrefab", 30, transform );
		StageObject.Pool           = new PoolManager<StageObject>( "StageObjectPrefab", 20, transform );
		StaticObject.Pool          = new PoolManager<StaticObject>( "StaticObjectPrefab", 20, transform );

        // Takes one puddle particle from its pool, emits zero particles from it and leaves it
        // inactive.
        var stageMappingObject = PuddleParticleObject.Pool.GetObject();
        stageMappingObject.Emit(0);
        stageMappingObject.gameObject.SetActive(false);

		// ゲーム開始時に音源を初期化しておかないと、ゲーム中に初めてロードして再生する音源が
		// 一瞬再生されてしまうので先に読み込んでおく（次の2行はワンセットで機能します）
		AudioPlayer.PlayBgm( Const.BGM_STAGE_CLEAR );
		AudioPlayer.StopBgm();
		AudioPlayer.PlayBgm( Const.BGM_MAIN_AMBIENCE );
		AudioPlayer.StopBgm();

        jsonFileLoader = JsonFileLoader.Instance;
        jsonFileLoader.gameObject.name = "JsonFileLoader";
        // Subscribed just before the load starts and removed in LoadJsonFilesComplete, so it runs
        // once per load.
        jsonFileLoader.LoadJsonFilesCompleteAction += LoadJsonFilesComplete;
        jsonFileLoader.LoadLevelFiles();
	}

    /// <summary>
    /// アプリ再起動時のデータ読み込み
    /// </summary>
    public void RestartLoadAppData()
    {
        PrefsDataManager.LoadPlayerPrefsData();
        StageDataManager.InitCellData();
        DataManager.Instance.SetSelectedStageId(StageDataManager.GetClearedStageId());

        // This path calls PathDataHelper.InitPathFiled itself, since the stage-select JSON step
        // that normally calls it does not run here.
        PathDataHelper.InitPathFiled();

        OnLoadAppDataCompleteHandler();
    }

    void LoadJsonFilesComplete()
    {
        Debug.Log("1 LoadJsonFileComp Json ファイル読み込みました。");
        // Unsubscribes before chaining to the language load, so a later completion event from the
        // loader does not start the language load again.
        jsonFileLoader.LoadJsonFilesCompleteAction -= LoadJsonFilesComplete;
        jsonFileLoader.LoadLangFileCompleteAction += LoadLangFileComplete;

        jsonFileLoader.LoadLangFile();
    }

    void LoadLangFileComplete()
    {
        Debug.Log("2 LoadLangFileComplete Lang ファイル読み込みました。");
        // Set before the handler runs, so code reacting to completion already sees IsDataLoaded
        // return true.
        isDataLoaded = true;
        jsonFileLoader.LoadLangFileCompleteAction -= LoadLangFileComplete;
		OnLoadAppDataCompleteHandler();
    }

	void OnDisable()
	{

	}

    public bool IsDataLoaded()
    {
        return isDataLoaded;
    }
}
