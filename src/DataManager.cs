/*
 * Persistent singleton holding the game's shared state: selected stage, scene history, language,
 * settings, currencies and price strings. The coin, energy bar, BGM, SE and rating setters each
 * write their value through PrefsDataManager as soon as it is assigned. The BGM and SE setters
 * also push the new state to AudioPlayer. Because of this, values loaded through these setters are
 * saved again.
 */
using UnityEngine;
using MoreMountains.Tools;

//　ゲームで使用するデータを管理
public class DataManager : PersistentSingleton<DataManager> {

	[SerializeField]
	int selectedStageId;

	[SerializeField]
	int currentStageSelectPathIndicesIndex;

	public string CurSceneName = string.Empty;
	public string PreSceneName = string.Empty;

	public bool IsFirstPlay = false;
    public bool IsRestart = false;

	// 選択している言語ファイル
	public string SelectedLanguage = Const.LANG_ENGLISH;
    
    /// <summary>
    /// Set by the NumCoin setter; a change to DidGetEnergybar alone does not update it until coins
    /// are next assigned.
    /// </summary>
    public bool IsShowSuggestPopup { get; protected set; }

    int _numCoin;
    /// <summary>
    /// 利用可能なコインの数
    /// </summary>
    /// <value>The numberofcoint.</value>
    public int NumCoin
    {
        get
        {
            return _numCoin;
        }
        set
        {
            _numCoin = value;

            // Clamps to 0..9999 before saving. For example, assigning 12000 stores 9999 and
            // assigning -5 stores 0.
            if(_numCoin < 0)
            {
                _numCoin = 0;
            }
            else if(_numCoin > 9999)
            {
                _numCoin = 9999;
            }

            // The popup flag is true only when the clamped count reaches
            // Const.PRICE_ENERGYBAR5_WITH_COIN and DidGetEnergybar is false; every other case
            // clears it.
            if(_numCoin >= Const.PRICE_ENERGYBAR5_WITH_COIN)
            {
                if(!DidGetEnergybar)
                {
                    IsShowSuggestPopup = true;
                }
                else
                {
                    IsShowSuggestPopup = false;
                }
            }
            else
            {
                IsShowSuggestPopup = false;
            }

            PrefsDataManager.SaveNumCoin();
        }
    }

    int _numEnergyBar;
    /// <summary>
    /// 現在のエナジーバーの数 (上限は9999)
    /// </summary>
    public int NumEnergyBar
    {
        get
        {
            return _numEnergyBar;
        }
        set
        {
            _numEnergyBar = value;

            // Same 0..9999 clamp as NumCoin, applied before PrefsDataManager saves the value.
            if(_numEnergyBar < 0)
            {
                _numEnergyBar = 0;
            }
            else if(_numEnergyBar > 9999)
            {
                _numEnergyBar = 9999;
            }

            PrefsDataManager.SaveNumEnegyBar();
        }
    }

    bool _enablePlayBgm;
    public bool EnablePlayBgm
    {
        get
        {
            return _enablePlayBgm;
        }

        set
        {
            _enablePlayBgm = value;
            // Audio is switched at assignment time, so loading the saved setting at start-up also
            // applies it.
            AudioPlayer.SetBgmEnable(_enablePlayBgm);
            PrefsDataManager.SaveBgmEnable();
        }
    }

    bool _enablePlaySe;
    public bool EnablePlaySe
    {
        get
        {
            return _enablePlaySe;
        }

        set
        {
            _enablePlaySe = value;
            AudioPlayer.SetSeEnable(_enablePlaySe);
            PrefsDataManager.SaveSeEnable();
        }
    }

    bool _isRateDone;
    public bool IsRateDone
    {
        get
        {
            return _isRateDone;
        }

        set
        {
			
            _isRateDone = value;
            PrefsDataManager.SaveRateDone();
        }
    }

    /// <summary>
    /// ミッションの失敗理由
    /// </summary>
    public MissionStates GameOverReason = MissionStates.GAMEOVER_NOMOVE;

    /// <summary>
    /// These two are plain fields with no save of their own; PrefsDataManager.SaveDidGetEnergyBar
    /// and SaveSawEnding set them to true and persist them.
    /// </summary>
    public bool DidGetEnergybar;
    public bool IsSawEnding;

    #region 価格の取得
    public string EnergyBar5Price = string.Empty;
    public string EnergyBar12Price = string.Empty;
    public string EnergyBar20Price = string.Empty;
    #endregion

    public void SetSceneName(string name)
    {
        // Shifts the current name into PreSceneName first. After calls with "Title" then "Game",
        // PreSceneName is "Title" and CurSceneName is "Game".
        PreSceneName = CurSceneName;
        CurSceneName = name;
    }

    /// <summary>
	/// 選択したステージIDをセット
	/// </summary>
	/// <param name="stageId">Stage identifier.</param>
	public void SetSelectedStageId( int stageId ) {
		// Also set at start-up from StageDataManager.GetClearedStageId by AppDataLoader.
		selectedStageId = stageId;
	}

	/// <summary>
	/// 選択したステージIDを取得
	/// </summary>
	/// <returns>The selected stage identifier.</returns>
	public int GetSelectedStageId() {
		return selectedStageId;
	}

	/// <summary>
	/// ステージセレクトのパスインデックスをセット（セレクト画面の回転用）
	/// </summary>
	/// <param name="pIndex">P index.</param>
	public void SetStageSelectPathIndicesIndex( int pIndex ) {
		currentStageSelectPathIndicesIndex = pIndex;
	}

	/// <summary>
	/// 現在のパスインデックスを取得
	/// </summary>
	/// <returns>The current stage select path indices index.</returns>
	public int GetCurrentStageSelectPathIndicesIndex() {
		return currentStageSelectPathIndicesIndex;
	}

    public void DeleteAllData()
    {
        // Resets through the setters, so the coin, energy bar, BGM and SE values are saved again
        // and audio is re-enabled. IsSawEnding and DidGetEnergybar change in memory only.
        // IsRateDone, SelectedLanguage and the selected stage are left as they are.
        NumCoin = 0;
        NumEnergyBar = 0;
        EnablePlayBgm = true;
        EnablePlaySe = true;
        IsSawEnding = false;
        DidGetEnergybar = false;
    }
}
