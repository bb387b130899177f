using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MoreMountains.Tools;
using DG.Tweening;
using UnityEngine.Advertisements;
using SocialConnector;

public class StageClearWindow : MonoBehaviour
{
    public GameObject MainCameraGo;
    public GameObject EventSystemGo;

    public RectTransform StageClearLabelRt;
    public Text StageClearLabel;
	
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	
	public GameObject BonusCoin;
	
	public GameObject RetryButton;
	public GameObject StageSelectButton;
	public GameObject NextStageButton;
	public GameObject RateButton;
	public GameObject ShareButton;
	public GameObject VideoToCoinButton;
	
	public GameObject Plus10;
	public GameObject Plus5;

	public UIClearParticleEmitter Emitter1;
	public UIClearParticleEmitter Emitter2;
	public UIClearParticleEmitter Emitter3;
	
    public RectTransform BonusCoinRt;
	
	public RectTransform RetryButtonRt;
	public RectTransform StageSelectButtonRt;
	public RectTransform NextStageButtonRt;
	public RectTransform RateButtonRt;

	public UIFlatButton UIShareButton;

    public AdmobRectangleBanner RectangleBanner;

    private bool isCoinBonus;
    private LocalizeKeys currentKey;

    private void Awake()
    {
        AllDeactive();
    }

    private void AllDeactive()
    {
        StopCoroutine("WaitForShow");
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);
        StageClearLabel.gameObject.SetActive(false);

        RetryButton.SetActive(false);
        StageSelectButton.SetActive(false);
        NextStageButton.SetActive(false);
        RateButton.SetActive(false);
        ShareButton.SetActive(false);
        VideoToCoinButton.SetActive(false);

        BonusCoin.SetActive(false);
        Plus10.SetActive(false);
        Plus5.SetActive(false);
    }

	// Use this for initialization
	void Start()
    {
        if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.GameMainScene)
        {
        }
        else
        {
            MainCameraGo.SetActive(true);
            EventSystemGo.SetActive(true);
        }

        PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.GameClearWindow);

		//Retryのステージインジケーター演出リセット
        StageDataManager.IsNeedIndicatorAnimation = true;

        StageClearLabel.gameObject.SetActive(true);
        StageClearLabel.text = "Stage" + (PersistentSingleton<DataManager>.Instance.GetSelectedStageId() + 1).ToString() + " Cleared!";

        // Initialize the Ads service:
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
#if UNITY_IOS
            Advertisement.Initialize(Const.UNITY_GAMEID_IOS, Const.IsUnityAdsTestMode);
#else
            Advertisement.Initialize(Const.UNITY_GAMEID_ANDROID, Const.IsUnityAdsTestMode);
#endif
        }

        currentKey = Localizer.GetRandomStageClearWordKey();

        Singleton<LevelManager>.Instance.DoFaceFront(() =>
        {
            Singleton<GUIManager>.Instance.HideMission();
            StartCoroutine("WaitForShow");
        });
	}

    private IEnumerator WaitForShow()
    {
        yield return new WaitForSeconds(0.3f);
        StageClearLabelRt.DOAnchorPosY(-140f, 1f).SetEase(Ease.OutBounce);

        yield return new WaitForSeconds(0.2f);
        int stageScore = StageDataManager.CurrentStageScore;
        int stageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
        Debug.LogFormat("<color=yellow>stageScore = {0}</color>", stageScore);
        if (stageScore == 3)
        {
            if (!StageDataManager.CheckAlreadyGot3StarBonus(stageId))
            {
                AudioPlayer.PlaySe(Const.SE_STAGECLEAR_GORGEOUS_STAR3);
            }
            else
            {
                AudioPlayer.PlaySe(Const.SE_STAGECLEAR);
            }

            PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_RESULT, GAManager.GA_ACTION_STAGECLEAR_STAR3);
        }
        else if (stageScore == 2)
        {
            if (!StageDataManager.CheckAlreadyGot2StarBonus(stageId) && !StageDataManager.CheckAlreadyGot3StarBonus(stageId))
            {
                AudioPlayer.PlaySe(Const.SE_STAGECLEAR_GORGEOUS_STAR2);
            }
            else
            {
                AudioPlayer.PlaySe(Const.SE_STAGECLEAR);
            }
            PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_RESULT, GAManager.GA_ACTION_STAGECLEAR_STAR2);
        }
        else
        {
            AudioPlayer.PlaySe(Const.SE_STAGECLEAR);
            PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_RESULT, GAManager.GA_ACTION_STAGECLEAR_STAR1);
        }
        yield return new WaitForSeconds(0.7f);

        Singleton<GUIManager>.Instance.DoCountDown();
        ShowRectangleBanner();
        
        ShowStars();

        yield return new WaitForSeconds(0.9f);

        Singleton<GUIManager>.Instance.HideMoveCounterAnimation();

        isCoinBonus = false;

        yield return new WaitForSeconds(0.1f);
        if (stageScore == 3)
        {
            // 初金星
            if (!StageDataManager.CheckAlreadyGot3StarBonus(stageId))
            {
                if (!StageDataManager.CheckAlreadyGot2StarBonus(stageId))
                {
                    isCoinBonus = true;

                    AudioPlayer.StopBgm();
                    Singleton<LevelManager>.Instance.ShowConfettiParticle(true);
                    yield return new WaitForSeconds(0.5f);
                    AudioPlayer.PlayBgm(Const.BGM_STAGE_CLEAR);

                    AudioPlayer.PlaySe(Const.SE_SHOW_BONUS_ENTER);
                    Plus10.SetActive(true);
                    BonusCoin.SetActive(true);
                    BonusCoinRt.anchoredPosition = new Vector3(0, -320);
                    Sequence myseq = DOTween.Sequence();
                    myseq.Append(BonusCoinRt.DOAnchorPosY(-245, 0.45f).SetEase(Ease.OutExpo));
                    myseq.Append(BonusCoinRt.DOAnchorPosY(200, 0.45f).SetDelay(0.1f).SetEase(Ease.InBack));
                    yield return new WaitForSeconds(0.7f);
                    AudioPlayer.PlaySe(Const.SE_SHOW_BONUS_EXIT);

                    yield return new WaitForSeconds(0.6f);
                    PersistentSingleton<DataManager>.Instance.NumCoin += 10;
                    Singleton<GUIManager>.Instance.DoBonusCoinAnimation(10);
                    Singleton<GUIManager>.Instance.DoCoinCountUpAnimation(0.6f);

                    yield return new WaitForSeconds(1.5f);
                }
                else
                {
                    isCoinBonus = true;

                    AudioPlayer.StopBgm();
                    Singleton<LevelManager>.Instance.ShowConfettiParticle(true);
                    yield return new WaitForSeconds(0.5f);
                    AudioPlayer.PlayBgm(Const.BGM_STAGE_CLEAR);

                    AudioPlayer.PlaySe(Const.SE_SHOW_BONUS_ENTER);
                    Plus5.SetActive(true);
                    BonusCoin.SetActive(true);
                    BonusCoinRt.anchoredPosition = new Vector3(0, -320);
                    Sequence myseq = DOTween.Sequence();
                    myseq.Append(BonusCoinRt.DOAnchorPosY(-245, 0.45f).SetEase(Ease.OutExpo));
                    myseq.Append(BonusCoinRt.DOAnchorPosY(200, 0.45f).SetDelay(0.1f).SetEase(Ease.InBack));
                    yield return new WaitForSeconds(0.7f);
                    AudioPlayer.PlaySe(Const.SE_SHOW_BONUS_EXIT);

                    yield return new WaitForSeconds(0.6f);
                    PersistentSingleton<DataManager>.Instance.NumCoin += 5;
                    Singleton<GUIManager>.Instance.DoBonusCoinAnimation(5);
                    Singleton<GUIManager>.Instance.DoCoinCountUpAnimation(0.3f);

                    yield return new WaitForSeconds(1.2f);
                }

                // 初金星フラグを保存して二度と取れないようにする
                StageDataManager.SaveGot3StarBonusFlag();
            }
        }
        else if(stageScore == 2 && 
            !StageDataManager.CheckAlreadyGot2StarBonus(stageId) && 
            !StageDataManager.CheckAlreadyGot3StarBonus(stageId)
            )
        {
            // 初銀星

            isCoinBonus = true;

            AudioPlayer.StopBgm();
            Singleton<LevelManager>.Instance.ShowConfettiParticle(true);
            yield return new WaitForSeconds(0.5f);
            AudioPlayer.PlayBgm(Const.BGM_STAGE_CLEAR);

            AudioPlayer.PlaySe(Const.SE_SHOW_BONUS_ENTER);
            Plus5.SetActive(true);
            BonusCoin.SetActive(true);
            BonusCoinRt.anchoredPosition = new Vector3(0, -320);
            Sequence myseq = DOTween.Sequence();
            myseq.Append(BonusCoinRt.DOAnchorPosY(-245, 0.45f).SetEase(Ease.OutExpo));
            myseq.Append(BonusCoinRt.DOAnchorPosY(200, 0.45f).SetDelay(0.1f).SetEase(Ease.InBack));
            yield return new WaitForSeconds(0.7f);
            AudioPlayer.PlaySe(Const.SE_SHOW_BONUS_EXIT);

            yield return new WaitForSeconds(0.6f);
            PersistentSingleton<DataManager>.Instance.NumCoin += 5;
            Singleton<GUIManager>.Instance.DoBonusCoinAnimation(5);
            Singleton<GUIManager>.Instance.DoCoinCountUpAnimation(0.3f);

            yield return new WaitForSeconds(1.2f);

            // 初銀星フラグを保存して二度と取れないようにする
            StageDataManager.SaveGot2StarBonusFlag();
        }

        if (isCoinBonus)
        {
            Singleton<LevelManager>.Instance.DoFunAnimation();
        }

        Debug.Log("PathDataHelper.IsNextMonolith = " + PathDataHelper.IsNextMonolith);
        Debug.Log("DataManager.Instance.IsRateDone = " + PersistentSingleton<DataManager>.Instance.IsRateDone);
        if (PathDataHelper.IsNextMonolith)
        {
            if (stageId == Const.NUM_STAGES - 1)
            {
                if (PersistentSingleton<DataManager>.Instance.IsRateDone)
                {
                    Debug.Log("# 1-1");
                    StageSelectButtonRt.anchoredPosition = new Vector3(0, -300);
                }
                else
                {
                    Debug.Log("# 1-2");
                    StageSelectButtonRt.anchoredPosition = new Vector3(-110, -300);
                }
            }
            else
            {
                if (PersistentSingleton<DataManager>.Instance.IsRateDone)
                {
                    Debug.Log("# 2-1");
                    StageSelectButtonRt.anchoredPosition = new Vector3(0, -300);
                }
                else
                {
                    Debug.Log("# 2-2");
                    StageSelectButtonRt.anchoredPosition = new Vector3(-110, -300);
                }
            }
        }
        else
        {
            if (stageId == Const.NUM_STAGES - 1)
            {
                if (PersistentSingleton<DataManager>.Instance.IsRateDone)
                {
                    Debug.Log("# 3-1");
                    RetryButtonRt.anchoredPosition = new Vector3(-110, -300);
                    StageSelectButtonRt.anchoredPosition = new Vector3(110, -300);
                }
                else
                {
                    Debug.Log("# 3-2");
                    RateButtonRt.anchoredPosition = new Vector3(190, -300);
                }
            }
            else
            {
                if (PersistentSingleton<DataManager>.Instance.IsRateDone)
                {
                    Debug.Log("# 4-1");
                    StageSelectButtonRt.anchoredPosition = new Vector3(0, -300);
                }
                else
                {
                    Debug.Log("# 4-2");
                }
            }
        }

        if (PathDataHelper.IsNextMonolith)
        {
            if (!PersistentSingleton<DataManager>.Instance.IsRateDone)
            {
                StageSelectButtonRt.anchoredPosition = new Vector3(-110, -300);
            }
        }
        else
        {
            if (stageId == 0 && StageDataManager.GetStageNumClearCell(stageId) == 1)
            {
                //とりあえず何も表示しない
            }
            else if (stageId == 3 && StageDataManager.GetStageNumClearCell(stageId) == 1)
            {
                //とりあえず何も表示しない
            }
            else
            {
                RetryButton.SetActive(true);
                RetryButtonRt.DOAnchorPosY(-270, 0.3f).SetEase(Ease.OutBack);
            }
        }

        yield return new WaitForSeconds(0.1f);
        StageSelectButton.SetActive(true);
        StageSelectButtonRt.DOAnchorPosY(-270, 0.3f).SetEase(Ease.OutBack);

        if (stageId < Const.NUM_STAGES - 1 && !PathDataHelper.IsNextMonolith)
        {
            yield return new WaitForSeconds(0.1f);
            if (stageId == 0 && StageDataManager.GetStageNumClearCell(stageId) == 1)
            {
                //とりあえず何も表示しない
            }
            else if (stageId == 3 && StageDataManager.GetStageNumClearCell(stageId) == 1)
            {
                //とりあえず何も表示しない
            }
            else
            {
                NextStageButton.SetActive(true);
                NextStageButtonRt.DOAnchorPosY(-270, 0.3f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            if (!PersistentSingleton<DataManager>.Instance.IsRateDone)
            {
                yield return new WaitForSeconds(0.1f);
                RateButton.SetActive(true);
                RateButtonRt.DOAnchorPosY(-270, 0.3f).SetEase(Ease.OutBack);
            }
        }

        yield return new WaitForSeconds(0.1f);
        ShareButton.SetActive(true);

        //ビデオインセンティブは一枚につき一回のみ
        if (!StageDataManager.CheckAlreadyGotVideoAds(stageId))
        {
            VideoToCoinButton.SetActive(true);
        }
    }

    private void ShowRectangleBanner()
    {
        if (Screen.width == 320 && Screen.height == 480) return;
        if (Screen.width == 640 && Screen.height == 960) return;

        RectangleBanner.ShowRectangleBanner();
    }

    private void ShowStars()
    {
        int stageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
        int stageScore = StageDataManager.CurrentStageScore;
        float delayTime = 0.34f;
        float duration = 2f;

        if (stageScore == 1)
        {
            ShowStar(Star1);
            Emitter1.Shot();
            Star2.SetActive(false);
            Star3.SetActive(false);
        }

        if (stageScore == 2)
        {
            StartCoroutine("WaitForShowStar2");
            Star3.SetActive(false);
        }

        if (stageScore == 3)
        {
            StartCoroutine("WaitForShowStar3");
        }
    }

    private IEnumerator WaitForShowStar2()
    {
        ShowStar(Star2);
        Emitter2.Shot();

        yield return new WaitForSeconds(0.18f);
        ShowStar(Star1);
        Emitter1.Shot();
    }

    private IEnumerator WaitForShowStar3()
    {
        ShowStar(Star3);
        Emitter3.Shot();

        yield return new WaitForSeconds(0.18f);
        ShowStar(Star2);
        Emitter2.Shot();

        yield return new WaitForSeconds(0.18f);
        ShowStar(Star1);
        Emitter1.Shot();
    }

    private void ShowStar(GameObject targetStar)
    {
        AudioPlayer.PlaySe(Const.SE_STAR_GET);

        float duration = 0.5f;
        float scale = 3f;
        targetStar.SetActive(true);
        targetStar.transform.localScale = new Vector3(scale, scale, scale);
        targetStar.transform.DOScale(new Vector3(1f, 1f, 1f), duration).SetEase(Ease.OutBack);
    }

    public void OnClickStageSelectButton()
    {
        PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_BACK_TO);

        Emitter1.ReadyForUnloadScene();
        Emitter2.ReadyForUnloadScene();
        Emitter3.ReadyForUnloadScene();
        AllDeactive();

        Singleton<LevelManager>.Instance.DoStopAnimation();
        
        if (isCoinBonus)
        {
            Singleton<GUIManager>.Instance.StopConfettiParticle();
            AudioPlayer.FadeOutBgm();
        }

        int stageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
        if (stageId == 0 && StageDataManager.GetStageNumClearCell(stageId) == 1)
        {
            Singleton<GUIManager>.Instance.WordPopup.ShowSeqKeysTapHide(
                new LocalizeKeys[] { LocalizeKeys.WordStageId0Clear0, LocalizeKeys.WordStageId0Clear1 },
                () =>
            {
                if (isCoinBonus)
                {
                    AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
                }
                
                RectangleBanner.HideRectangleBanner();
                Singleton<GameMainScene>.Instance.OnBackToStageSelect();
                PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.StageSelectScene);
                PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);
                UITouchChecker.StartTouchWaiting();
                SceneManager.UnloadScene(SceneNames.GameClearWindow);
            });
        }
        else
        {
            Singleton<GUIManager>.Instance.WordPopup.ShowTapHide(currentKey, () =>
            {
                if (isCoinBonus)
                {
                    AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
                }

                RectangleBanner.HideRectangleBanner();
                Singleton<GameMainScene>.Instance.OnBackToStageSelect();
                PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.StageSelectScene);
                PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);
                UITouchChecker.StartTouchWaiting();
                SceneManager.UnloadScene(SceneNames.GameClearWindow);
            });
        }
    }

    public void OnClickRetryButton()
    {
        PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_RETRY);

        Emitter1.ReadyForUnloadScene();
        Emitter2.ReadyForUnloadScene();
        Emitter3.ReadyForUnloadScene();
        AllDeactive();

        Singleton<LevelManager>.Instance.DoStopAnimation();
        if (isCoinBonus)
        {
            Singleton<GUIManager>.Instance.StopConfettiParticle();
            AudioPlayer.FadeOutBgm();
        }

        Singleton<GUIManager>.Instance.WordPopup.ShowTapHide(currentKey, () =>
        {
            if (isCoinBonus)
            {
                AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
            }

            RectangleBanner.HideRectangleBanner();
            Singleton<GameMainScene>.Instance.OnRetryLevel();
            PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.GameMainScene);
            PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_PLAY_STAGE);
            UITouchChecker.StartTouchWaiting();
            SceneManager.UnloadScene(SceneNames.GameClearWindow);
        });
    }

    public void OnClickNextStageButton()
    {
        PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_NEXT_STAGE);

        Emitter1.ReadyForUnloadScene();
        Emitter2.ReadyForUnloadScene();
        Emitter3.ReadyForUnloadScene();
        AllDeactive();

        Singleton<LevelManager>.Instance.DoStopAnimation();
        if (isCoinBonus)
        {
            Singleton<GUIManager>.Instance.StopConfettiParticle();
            AudioPlayer.FadeOutBgm();
        }

        Singleton<GUIManager>.Instance.WordPopup.ShowTapHide(currentKey, () =>
        {
            if (isCoinBonus)
            {
                AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
            }

            RectangleBanner.HideRectangleBanner();
            Singleton<GameMainScene>.Instance.OnNextLevel();
            PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.GameMainScene);
            PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_PLAY_STAGE);
            UITouchChecker.StartTouchWaiting();
            SceneManager.UnloadScene(SceneNames.GameClearWindow);
        });
    }

    public void OnClickRateButton()
    {
        PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_RATE);
        PersistentSingleton<DataManager>.Instance.IsRateDone = true;
#if UNITY_IOS
        Application.OpenURL(Const.APP_URL_IOS);
#else
        Application.OpenURL(Const.APP_URL_ANDROID);
#endif
    }

	public void OnClickShareButton()
    {
        PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_SHARE);
		
		UIShareButton.interactable = false;
		
        Singleton<LevelManager>.Instance.DoDeactiveAnimation();
        Singleton<GUIManager>.Instance.CameraCapture(CameraCaptureComplete);
    }

    private void CameraCaptureComplete()
    {
        Debug.Log("CameraCaptureComplete");
		UIShareButton.interactable = true;

        string imagePath = Application.persistentDataPath + "/capture.png";
#if UNITY_IOS
        string shareUrl = Const.APP_URL_IOS;
#else
        string shareUrl = Const.APP_URL_ANDROID;
#endif

        string shareMessage = "Stage" + (PersistentSingleton<DataManager>.Instance.GetSelectedStageId() + 1).ToString();
        string content = Localizer.GetLocalizedString(currentKey);
        string message = string.Format(content, shareMessage) + (Const.TWEET_HASHTAG);
        Debug.Log("shareMessage = " + message);
        SocialConnector.SocialConnector.Share(message, shareUrl, imagePath);
    }

    public void OnClickVideoToCoinButton()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_WATCH_VIDEOAD);
            Singleton<LevelManager>.Instance.DoStopAnimation();
            AudioPlayer.StopBgm();
            if (isCoinBonus)
            {
                Singleton<GUIManager>.Instance.StopConfettiParticle();
            }
    
            var options = new ShowOptions { resultCallback = VideoAdsCallBack };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("Advertisement is not ready");
        }
    }

    void VideoAdsCallBack(ShowResult result)
    {
        AudioPlayer.PlayBgm(Const.BGM_MAIN_AMBIENCE);
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                VideoToCoinButton.SetActive(false);
                StageDataManager.SaveVideoAdsFlag();
                PersistentSingleton<DataManager>.Instance.NumCoin += 10;
                Singleton<GUIManager>.Instance.DoBonusCoinAnimation(10);
                Singleton<GUIManager>.Instance.DoCoinCountUpAnimation(0.6f);
                break;

            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;

            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
