/*
 * Static helper that reads and writes, with ES2 calls under the keys below, the values DataManager
 * holds. LoadPlayerPrefsData runs at start-up and from RestartLoadAppData. It decides first play
 * by whether a language was ever saved, records a start time if none exists, and restores each
 * setting into DataManager, using a default when its key is absent. The Save methods each write
 * one value under its key. The stage getters return empty or default data when nothing is stored,
 * and DeleteAllData removes every key except the language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class PrefsDataManager
{
    /// <summary>
    /// Whether this key exists is what LoadPlayerPrefsData uses to set IsFirstPlay.
    /// </summary>
    public static readonly string KEY_LANGURAGE = "key_language";
	public static readonly string KEY_DEVICE_TIME = "key_device_time";

    public static readonly string KEY_NUM_COIN = "key_num_coin";
    public static readonly string KEY_NUM_ENERGYBAR = "key_num_energybar";

    public static readonly string KEY_ENABLE_BGM = "key_enable_bgm";
    public static readonly string KEY_ENABLE_SE = "key_enable_se";
    public static readonly string KEY_RATE_DONE = "key_rate_done";

    public static readonly string KEY_DID_GET_ENERGYBAR = "key_did_get_energybar";
    public static readonly string KEY_SAW_ENDING = "key_saw_ending";

	/// <summary>
	/// The five stage keys are written only by the stage Save methods below and read by the
	/// matching getters.
	/// </summary>
	public static readonly string KEY_STAGE_STATE = "key_stage_state";

	public static readonly string KEY_STAGE_SCORE = "key_stage_score";

	public static readonly string KEY_STAGE_NUM_CLEAR = "key_stage_num_clear";

	public static readonly string KEY_STAGE_NUM_GAMEOVER = "key_stage_num_gameover";

	public static readonly string KEY_STAGE_FAILURE = "key_stage_failure";

	/// <summary>
	/// プレイヤー情報を初期化.
    /// アプリ立ち上げ時に実行される
	/// </summary>
	public static void LoadPlayerPrefsData()
    {
		// Language is handled first. On a first launch the device language is chosen and saved at
		// once, so the next launch no longer counts as a first play.
		if (ES2.Exists(KEY_LANGURAGE))
        {
			DataManager.Instance.IsFirstPlay = false;
			DataManager.Instance.SelectedLanguage = ES2.Load<string>(KEY_LANGURAGE);
			Debug.Log("Language あるよ = " + DataManager.Instance.SelectedLanguage);
		}

        else
        {
            //アプリを新規インストールから起動した場合
            //初回起動とみなしてLanguageを決めてあげる
			DataManager.Instance.IsFirstPlay = true;
            Debug.Log("Language ないのでデバイスの言語設定から判定します");

            Debug.Log("deviceLang = " + Application.systemLanguage.ToString());
            // Any system language other than Japanese falls back to English.
            if(Application.systemLanguage == SystemLanguage.Japanese)
            {
                DataManager.Instance.SelectedLanguage = Const.LANG_JAPANESE;
            }
            else
            {
                DataManager.Instance.SelectedLanguage = Const.LANG_ENGLISH;
            }
            ES2.Save(DataManager.Instance.SelectedLanguage, KEY_LANGURAGE);
        }

        // Saved only when absent, so GetResumeTime measures from this time until SaveDeviceTime
        // overwrites it.
        if(ES2.Exists(KEY_DEVICE_TIME))
        {
            Debug.Log("Time あるよ");
        }else
        {
            Debug.Log("Time ないよ");
            ES2.Save(TimeUtils.GetUTCTime(), KEY_DEVICE_TIME);
        }

        if(ES2.Exists(KEY_DID_GET_ENERGYBAR))
        {
            // Loaded before the coin count, so the popup flag set inside NumCoin sees it.
            DataManager.Instance.DidGetEnergybar = ES2.Load<bool>(KEY_DID_GET_ENERGYBAR);
        }else
        {
            DataManager.Instance.DidGetEnergybar = false;
        }

        if(ES2.Exists(KEY_NUM_COIN))
        {
			// Assigning through the NumCoin setter clamps the value to 0..9999, sets the popup
			// flag and saves the result back under the same key.
			DataManager.Instance.NumCoin = ES2.Load<int>(KEY_NUM_COIN);
            Debug.Log("コインの数 あるよ = " + DataManager.Instance.NumCoin);

        }
        else
        {
            Debug.Log("コインの数 ないよ");
			DataManager.Instance.NumCoin = 0;

        }

        if(ES2.Exists(KEY_NUM_ENERGYBAR))
        {
			DataManager.Instance.NumEnergyBar = ES2.Load<int>(KEY_NUM_ENERGYBAR);
            Debug.Log("エナジーバーの数 あるよ = " + DataManager.Instance.NumEnergyBar);
        }
        else
        {
            Debug.Log("エナジーバーの数 ないよ");
			// Defaults are also written through the setters, so a missing key is created with its
			// default value on the first load.
			DataManager.Instance.NumEnergyBar = 0;
        }

        if(ES2.Exists(KEY_ENABLE_BGM))
        {
            // The setter also applies the loaded value to AudioPlayer and saves it again.
            DataManager.Instance.EnablePlayBgm = ES2.Load<bool>(KEY_ENABLE_BGM);
        }else
        {
            DataManager.Instance.EnablePlayBgm = true;
        }

        if(ES2.Exists(KEY_ENABLE_SE))
        {
            DataManager.Instance.EnablePlaySe = ES2.Load<bool>(KEY_ENABLE_SE);
        }else
        {
            DataManager.Instance.EnablePlaySe = true;
        }

        if(ES2.Exists(KEY_RATE_DONE))
        {
            DataManager.Instance.IsRateDone = ES2.Load<bool>(KEY_RATE_DONE);
        }else
        {
            DataManager.Instance.IsRateDone = false;
        }

        if(ES2.Exists(KEY_SAW_ENDING))
        {
            // IsSawEnding is a plain field, so unlike the values above, loading it does not write
            // it back.
            DataManager.Instance.IsSawEnding = ES2.Load<bool>(KEY_SAW_ENDING);
        }else
        {
            DataManager.Instance.IsSawEnding = false;
        }

    }

    public static void SaveLanguage()
    {
        ES2.Save(DataManager.Instance.SelectedLanguage, KEY_LANGURAGE);
    }

	public static void SaveDeviceTime()
    {
        ES2.Save(TimeUtils.GetUTCTime(), KEY_DEVICE_TIME);
    }

	/// <summary>
	/// Returns TimeUtils.GetUTCTime() minus the saved time, or -1 when no time is saved, as happens
	/// after DeleteAllData until the next load or SaveDeviceTime.
	/// </summary>
	public static long GetResumeTime()
    {
        if(ES2.Exists(KEY_DEVICE_TIME))
        {
            long saveTime = ES2.Load<long>(KEY_DEVICE_TIME);

			long spanTimeSec = TimeUtils.GetUTCTime() - saveTime;
			return spanTimeSec;
        }

        return -1;
    }

    /// <summary>
    /// DataManager.Instance.NumCoin を変更した場合おｋ
    /// </summary>
    public static void SaveNumCoin()
    {
		// Reads the property, so the value written is the one already clamped by the NumCoin
		// setter.
		ES2.Save(DataManager.Instance.NumCoin, KEY_NUM_COIN);
	}

    /// <summary>
    /// DataManager.Instance.NumEnergyBar を変更した場合おｋ
    /// </summary>
	public static void SaveNumEnegyBar()
    {
		ES2.Save(DataManager.Instance.NumEnergyBar, KEY_NUM_ENERGYBAR);
    }

    public static void SaveBgmEnable()
    {
        ES2.Save(DataManager.Instance.EnablePlayBgm, KEY_ENABLE_BGM);
    }

    public static void SaveSeEnable()
    {
        ES2.Save(DataManager.Instance.EnablePlaySe, KEY_ENABLE_SE);
    }

    public static void SaveRateDone()
    {
        ES2.Save(DataManager.Instance.IsRateDone, KEY_RATE_DONE);
    }

    public static void SaveDidGetEnergyBar()
    {
        // Sets the in-memory flag and saves true. No method here saves false, and only
        // DeleteAllData removes the key.
        DataManager.Instance.DidGetEnergybar = true;
        ES2.Save(true, KEY_DID_GET_ENERGYBAR);
    }

    public static void SaveSawEnding()
    {
        DataManager.Instance.IsSawEnding = true;
        ES2.Save(true, KEY_SAW_ENDING);
    }

    /// <summary>
    /// 保存データ（言語以外）をすべて削除する
    /// </summary>
    public static void DeleteAllData()
    {
        // Each key is checked before it is deleted. KEY_LANGURAGE is not in this list, so the next
        // launch still does not count as a first play.
        if(ES2.Exists(KEY_DEVICE_TIME))
        {
            ES2.Delete(KEY_DEVICE_TIME);
        }

        if(ES2.Exists(KEY_NUM_COIN))
        {
            ES2.Delete(KEY_NUM_COIN);
        }

        if(ES2.Exists(KEY_NUM_ENERGYBAR))
        {
            ES2.Delete(KEY_NUM_ENERGYBAR);
        }

        if(ES2.Exists(KEY_ENABLE_BGM))
        {
            ES2.Delete(KEY_ENABLE_BGM);
        }

        if(ES2.Exists(KEY_ENABLE_SE))
        {
            ES2.Delete(KEY_ENABLE_SE);
        }

        if(ES2.Exists(KEY_RATE_DONE))
        {
            ES2.Delete(KEY_RATE_DONE);
        }

        if(ES2.Exists(KEY_DID_GET_ENERGYBAR))
        {
            ES2.Delete(KEY_DID_GET_ENERGYBAR);
        }

        if(ES2.Exists(KEY_SAW_ENDING))
        {
            ES2.Delete(KEY_SAW_ENDING);
        }

        if(ES2.Exists(KEY_STAGE_STATE))
        {
            ES2.Delete(KEY_STAGE_STATE);
        }

        if(ES2.Exists(KEY_STAGE_SCORE))
        {
            ES2.Delete(KEY_STAGE_SCORE);
        }

        if(ES2.Exists(KEY_STAGE_NUM_CLEAR))
        {
            ES2.Delete(KEY_STAGE_NUM_CLEAR);
        }

        if(ES2.Exists(KEY_STAGE_NUM_GAMEOVER))
        {
            ES2.Delete(KEY_STAGE_NUM_GAMEOVER);
        }

        if(ES2.Exists(KEY_STAGE_FAILURE))
        {
            ES2.Delete(KEY_STAGE_FAILURE);
        }
    }

    public static void SaveStageState(List<int> _listStateBinary){
        // A null list is ignored, and the stored state stays as it was.
        if(_listStateBinary != null)
        {
            ES2.Save(_listStateBinary, KEY_STAGE_STATE);
        }
    }

    public static void SaveStageAllData(List<int> _listStateBinary, List<int> _listStageScore, List<int> _listStageNumClear)
    {
        // Each list is saved on its own, so a null argument leaves only that key's stored list
        // unchanged.
        if(_listStateBinary != null)
        { 
			ES2.Save(_listStateBinary, KEY_STAGE_STATE);
        }

        if(_listStageScore != null)
        {
			ES2.Save(_listStageScore, KEY_STAGE_SCORE);
        }

        if(_listStageNumClear != null)
        {
            ES2.Save(_listStageNumClear, KEY_STAGE_NUM_CLEAR);
        }
    }

    public static void SaveStageNumGameOver(List<int> _listStageNumGameOver)
    {
        if(_listStageNumGameOver != null)
        { 
			ES2.Save(_listStageNumGameOver, KEY_STAGE_NUM_GAMEOVER);
        }
    }

    public static void SaveArrayStageFailure(int[,,]arrayFailure)
    {   
		ES2.Save(arrayFailure, KEY_STAGE_FAILURE); 
    }

    public static List<int> GetListStageState(){
        // A missing key returns a new empty list, which callers cannot tell apart from a saved
        // empty list.
        if(ES2.Exists(KEY_STAGE_STATE)){
            Debug.Log("ステージ状態バイナリ あるよ");
            return ES2.LoadList<int>(KEY_STAGE_STATE);
        }else{
            Debug.Log("ステージ状態バイナリ ないよ");
            return new List<int>();
        }
    }

    public static List<int> GetListStageScore(){
        if(ES2.Exists(KEY_STAGE_SCORE)){
            Debug.Log("スコアリスト あるよ");
            return ES2.LoadList<int>(KEY_STAGE_SCORE);
        }else{
            Debug.Log("スコアリスト ないよ");
            return new List<int>();
        }
    }

    public static List<int> GetListStageNumClear(){
        if(ES2.Exists(KEY_STAGE_NUM_CLEAR))
        {
            Debug.Log("クリア回数リスト あるよ");
            return ES2.LoadList<int>(KEY_STAGE_NUM_CLEAR);
        }
        else
        {
            Debug.Log("クリア回数リスト ないよ");
            return new List<int>();
        }
    }

    public static List<int> GetListStageNumGameOver(){
        if(ES2.Exists(KEY_STAGE_NUM_GAMEOVER))
        {
            Debug.Log("ゲームオーバー回数リスト あるよ");
            return ES2.LoadList<int>(KEY_STAGE_NUM_GAMEOVER);
        }
        else
        {
            Debug.Log("ゲームオーバー回数リスト ないよ");
            return new List<int>();
        }
    }

    public static int[,,] GetArrayStageFailure(){
        if(ES2.Exists(KEY_STAGE_FAILURE))
        {
            Debug.Log("失敗顔リスト あるよ");
            return ES2.Load3DArray<int>(KEY_STAGE_FAILURE);
        }
        else
        {
            Debug.Log("失敗顔リスト ないよ");
			// Without a saved array, a Const.NUM_STAGES by 100 by 4 array is built. In every entry
			// the first of the four slots is set to -1 and the other three stay at 0.
			int[,,] failsTemp = new int[Const.NUM_STAGES, 100, 4];
            
			for (int i = 0; i < failsTemp.GetLength(0); i++)
            {
				for (int j = 0; j < failsTemp.GetLength(1); j++)
                {
					failsTemp[i, j, 0] = -1;
                }
            }
            return failsTemp;
        }
    }

}
