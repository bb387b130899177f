/*
 * Runs the main scene. On Start it sets frame and input settings, then waits for app data, either
 * already loaded or signalled later by an event, before building the stage-select screen.
 * OnLoadAppDataComplete sets the path index from cleared progress and chooses between showing the
 * UI at once and a timed intro. The other public methods are transition handlers that pass work to
 * the GUI, level, game and ruler singletons when play starts, retries, moves to the next level,
 * returns to stage select, clears or fails. OnStartGame switches CurSceneName in DataManager, and
 * OnGameClear and OnGameOver only act while it is GameMainScene.
 */
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ゲームメインシーン管理
/// </summary>
public class GameMainScene : Singleton<GameMainScene>
{
    /// <summary>
    /// Set in Start: true when the data still had to be loaded, and false when it was already
    /// loaded. OnLoadAppDataComplete reads it to choose between the immediate UI and the intro.
    /// </summary>
    public static bool IsSelfPlay = false;

    public GameObject MainCameraGo;
    public Camera MainCam;
    public StageSelectLevel SelectLevel;
    public Background BackGroundColor;
    public AdmobFooterBanner AdMobFooter;
    AppDataLoader appDataLoader;

    void Start()
    {
        // A vSyncCount of 0 lets the targetFrameRate of 60 take effect. FillColors.Init runs
        // before the first colour lookup below.
        Input.multiTouchEnabled = false;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        FillColors.Init();
        Color32 col = FillColors.GetColor32FromName(DefinedColor.Background);
        MainCam.backgroundColor = col;
        // CubeStageSelector only blocks rolls for the hint, menu and shop window names, so
        // StageSelectScene lets the player roll.
        PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.StageSelectScene);

        // 起動完了をトラッキング
        PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_BOOT_COMPELETED);

        appDataLoader = PersistentSingleton<AppDataLoader>.Instance;
        // On the load path the handler is subscribed before StartLoadAppData, so the completion
        // event already has a listener when it fires.
        if (appDataLoader.IsDataLoaded())
        {
            Debug.Log("データは読み込み済みです");
            IsSelfPlay = false;
            OnLoadAppDataComplete();
        }
        else
        {
            Debug.Log("データは読み込まれていない");
            IsSelfPlay = true;
            appDataLoader.OnLoadAppDataCompleteHandler += OnLoadAppDataComplete;
            appDataLoader.StartLoadAppData();
        }
    }

    /// <summary>
    /// アプリ終了・中断時のコールバック
    /// </summary>
    /// <param name="pauseStatus">pauseStatus；true：中断直後、false:再開直後</param>
    void OnApplicationPause(bool pauseStatus)
    {
        // Pausing saves the device time and ends tracking; resuming reads the resume time and
        // starts tracking again.
        if (pauseStatus) // アプリケーション中断直後
        {
            // 中断したデバイスのタイムスタンプを保存する
            // 保存した時間を再開時に差分計算して保存しているゲーム時間に足して
            // ゲーム内保存+アプリ外経過時間の差分算出
            PrefsDataManager.SaveDeviceTime();
            PersistentSingleton<GAManager>.Instance.TrackEnd();
        }
        else // アプリケーション再開直後
        {
            long resumeDif = PrefsDataManager.GetResumeTime();
            PersistentSingleton<GAManager>.Instance.TrackStart();
        }
    }

    /// <summary>
    /// OnApplicationQuit（アプリ終了時hook）のコールバックハンドラ
    /// </summary>
    void OnApplicationQuit()
    {
        // Quitting saves the device time, as pausing does.
        Debug.Log("OnApplicationQuit");
        // 再開後のゲーム時間計測タイムスタンプデータを
        // 終了時デバイス時間に更新し保存する
        PrefsDataManager.SaveDeviceTime();
    }

    /// <summary>
    ///　アプリデータ読み込み完了時に実行されるハンドラ
    /// </summary>
    void OnLoadAppDataComplete()
    {
        Debug.LogFormat("<color=yellow>GameMainScene.OnLoadAppDataComplete DataManager.Instance.IsRestart = {0}</color>", PersistentSingleton<DataManager>.Instance.IsRestart);
        // The handler unsubscribes itself, so each subscription, including the one made by
        // OnDeleteProgressDataAndReloadGame, triggers it only once.
        appDataLoader.OnLoadAppDataCompleteHandler -= OnLoadAppDataComplete;
        // クリア済みステージIDから現在のパスインデックスをセット
        int curStageId = StageDataManager.GetClearedStageId();
        // The path index starts just after the last cleared stage: no cleared stage (-1) gives 0,
        // and a cleared id of 4 gives 5.
        if (curStageId == -1) { PersistentSingleton<DataManager>.Instance.SetStageSelectPathIndicesIndex(0); }
        else { PersistentSingleton<DataManager>.Instance.SetStageSelectPathIndicesIndex(curStageId + 1); }

        // PathIndexを指定してステージセレクト画面を起動
        Singleton<GUIManager>.Instance.InitStageIndicator();
        Singleton<GUIManager>.Instance.RenewDevLabel();
        // Tiles are built before LevelManager starts stage select.
        this.SelectLevel.MakeStageSelectTiles();
        Singleton<LevelManager>.Instance.StartStageSelect();

        // On a restart, the screen tracking and all of the intro and UI steps below are skipped.
        if (!PersistentSingleton<DataManager>.Instance.IsRestart)
        {
            PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);

            // When IsSelfPlay is true, the logo is hidden and the UI, or the first-play popup,
            // appears at once. Otherwise the logo intro runs and WaitForShowStageSelectUI brings
            // the UI up after its delays.
            if (IsSelfPlay)
            {
                Singleton<GUIManager>.Instance.DeactiveLogo();
                Color32 col = FillColors.GetColor32FromName(DefinedColor.Background);
                MainCam.backgroundColor = col;
                AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
                if (PersistentSingleton<DataManager>.Instance.IsFirstPlay)
                {
                    Debug.Log("ShowInitialPlayPopup");
                    Singleton<GUIManager>.Instance.ShowInitialPlayPopup();
                }
                else
                {
                    Singleton<GUIManager>.Instance.ShowStageSelectUI();
                }
                BackGroundColor.SetColor(DefinedColor.Background);
                Singleton<GUIManager>.Instance.ShowFooterBanner();
            }
            else
            {
                AudioPlayer.PlaySe(Const.SE_INTRO);
                Singleton<GUIManager>.Instance.MoveUpLogo();
                BackGroundColor.ChangeStageSelectColor();
                // The coroutine is started by its name as a string, so renaming
                // WaitForShowStageSelectUI means updating this string too.
                StartCoroutine("WaitForShowStageSelectUI");
            }
        }
    }

    /// <summary>
    /// 進捗リセット・ゲーム再起動
    /// </summary>
    public void OnDeleteProgressDataAndReloadGame()
    {
        // Touch is disabled first, then the tiles and level objects are deactivated. The handler
        // is subscribed again before RestartLoadAppData, so OnLoadAppDataComplete rebuilds the
        // screen when loading finishes.
        Singleton<InputManager>.Instance.SetKillTouch(true, "GameMainScene.OnDeleteAndReloadGame");
        this.SelectLevel.DeactiveAllTiles();
        Singleton<LevelManager>.Instance.DeactiveAllForRestart();
        Singleton<GUIManager>.Instance.InvisibleStageSelectUI();
        appDataLoader.OnLoadAppDataCompleteHandler += OnLoadAppDataComplete;
        appDataLoader.RestartLoadAppData();
    }

    IEnumerator WaitForShowStageSelectUI()
    {
        Debug.Log("WaitForShowStageSelectUI");
        // Waits 5 seconds for the intro, starts the music and banner, then waits 0.1 seconds more
        // before the popup or UI, about 5.1 seconds in all.
        yield return new WaitForSeconds(5.0f);
        AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
        Singleton<GUIManager>.Instance.ShowFooterBanner();
        yield return new WaitForSeconds(0.1f);
        if (PersistentSingleton<DataManager>.Instance.IsFirstPlay)
        {
            Singleton<GUIManager>.Instance.ShowInitialPlayPopup();
        }
        else
        {
            Singleton<GUIManager>.Instance.ShowStageSelectUI();
        }
    }

    public void OnStartGame()
    {
        // Switching CurSceneName to GameMainScene is what lets OnGameClear and OnGameOver act
        // later.
        PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.GameMainScene);
        PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_PLAY_STAGE);
        Singleton<LevelManager>.Instance.OnStartGame();
        Singleton<GUIManager>.Instance.HideStageSelectUI();
        Singleton<GUIManager>.Instance.ShowGameUIAnimation();
        Singleton<GUIManager>.Instance.CameraZoomOut();
        this.SelectLevel.OnShrinkTiles();
        // SelectLevel is disabled 2 seconds later, after OnShrinkTiles has had time to play.
        StartCoroutine("WaitForStageSelectLevelDeactive");
        StageDataManager.DevDump();
    }

    IEnumerator WaitForStageSelectLevelDeactive()
    {
        yield return new WaitForSeconds(2.0f);
        this.SelectLevel.gameObject.SetActive(false);
    }

    public void OnRetryLevel()
    {
        Singleton<RulerManager>.Instance.Reset();
        Singleton<GUIManager>.Instance.HideGameUI();
        Singleton<GUIManager>.Instance.ResetCount();
        Singleton<GUIManager>.Instance.ShowFooterBanner();
        Singleton<GameManager>.Instance.ResetCount();
        Singleton<LevelManager>.Instance.OnRetryLevel();
        StageDataManager.DevDump();
    }

    public void OnBackToStageSelect()
    {
        Singleton<RulerManager>.Instance.Reset();
        this.SelectLevel.ResetScale();
        // SelectLevel is enabled again before the fade starts, and the rest runs in OnCompFade
        // after 0.3 seconds. Each call adds a new FadeTransition component to the camera.
        this.SelectLevel.gameObject.SetActive(true);
        Singleton<GUIManager>.Instance.RenewCounter();
        FadeTransition fade = MainCameraGo.AddComponent<FadeTransition>();
        fade.OnCompFade += () =>
        {
            Singleton<GUIManager>.Instance.BackToStageSelect();
            Singleton<GUIManager>.Instance.ShowFooterBanner();
            Singleton<GameManager>.Instance.ResetCount();
            this.SelectLevel.SetMonolithPosition();
            Singleton<LevelManager>.Instance.BackToStageSelect();
        };
        fade.FadeStart(0.3f);
    }

    public void OnNextLevel()
    {
        Singleton<RulerManager>.Instance.Reset();
        // The next stage is the selected id plus one, and the path index is worked out from it so
        // that stage select resumes there; for example, selected stage 7 becomes 8.
        int stageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
        stageId++;
        PersistentSingleton<DataManager>.Instance.SetSelectedStageId(stageId);
        int pathIndex = PathDataHelper.GetPathIndexFromStageId(stageId);
        PersistentSingleton<DataManager>.Instance.SetStageSelectPathIndicesIndex(pathIndex);

        Singleton<LevelManager>.Instance.OnNextLevel();
        Singleton<GUIManager>.Instance.HideGameUI();
        Singleton<GUIManager>.Instance.ResetCount();
        Singleton<GUIManager>.Instance.ResetGameHeaderUIPosition();
        Singleton<GUIManager>.Instance.ShowGameUIAnimation();

        Singleton<GUIManager>.Instance.ShowFooterBanner();
        Singleton<GameManager>.Instance.ResetCount();
    }

    public void OnGameClear()
    {
        Singleton<GUIManager>.Instance.HideFootBanner();
        // The scene-name check means the clear window is only loaded additively, on top of the
        // current scene, during play.
        if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.GameMainScene)
        {
            SelectLevel.RenewTileStates();
            // クリア画面をポップアップとして追加読み込み
            SceneManager.LoadScene(SceneNames.GameClearWindow, LoadSceneMode.Additive);
        }
    }

    public void OnGameOver()
    {
        Singleton<GUIManager>.Instance.HideFootBanner();
        if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.GameMainScene)
        {
            // Game over clears StageDataManager.IsClearLockedStage and notifies LevelManager
            // before loading GameOverWindow additively.
            StageDataManager.IsClearLockedStage = false;
            Singleton<LevelManager>.Instance.OnGameOver();
            SceneManager.LoadScene(SceneNames.GameOverWindow, LoadSceneMode.Additive);
        }
    }
}
