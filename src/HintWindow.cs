/*
 * Runs the hint screen, which is loaded as its own scene. Start hides the game UI when coming from
 * stage select; otherwise it activates the scene's own camera and event system. It then records
 * the scene, tracks the screen, gives each cell its index and parent, slides the page in and moves
 * the cells to their places one after another. CellClickHandler reshuffles the cells once none
 * remains interactable. OnClickBackButton slides the page out, then unloads the scene and shows
 * stage select again.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class HintWindow : MonoBehaviour {

    public GameObject MainCameraGo;
    public GameObject EventSystemGo;

    public RectTransform PageHowToRt;

    public List<HintCell> ListHintCell;
    public List<Vector2> ListHintCellTargetPos;

	void Start () {
        // 初めからHintWindowに飛んだ場合用にここでアクティブにしておく //
        if (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.StageSelectScene) {
            Singleton<GUIManager>.Instance.DeactivateGameMainUI();
        } else {
            MainCameraGo.SetActive(true);
            EventSystemGo.SetActive(true);
        }
        // ここまで //

        PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.HintWindow);

        PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_HINT);

        // Cells are initialised again in TweenToTargetPosition with the same index.
        for (int i = 0; i < ListHintCell.Count; i++) {
            ListHintCell[i].Init(i);

            ListHintCell[i].CellParent = this;
        }

        // スライドイン
        PageHowToRt.DOLocalMoveY(0, 0.4f).SetDelay(0.0f).SetEase(Ease.OutCubic).OnComplete(() => {

        });
        TweenToTargetPosition();
	}

    private void TweenToTargetPosition() {
        for (int i = 0; i < ListHintCell.Count; i++) {
            ListHintCell[i].Init(i);

            var t = ListHintCell[i].GetComponent<RectTransform>();
            // ListHintCellTargetPos needs at least one entry per cell. Start delays are staggered:
            // cell 0 at 0.2 s, cell 1 at 0.32 s, cell 3 at 0.56 s.
            t.DOAnchorPos(ListHintCellTargetPos[i], 0.36f).SetDelay(i * 0.12f + 0.2f).SetEase(Ease.OutQuart);
        }
    }

    public void CellClickHandler() {
        // まだめくっていないセルが存在するかチェック
        bool flagAllClicked = true;
        for (int i = 0; i < ListHintCell.Count; i++) {
            // Any cell still interactable means not every cell has been clicked.
            if (ListHintCell[i].interactable) {
                flagAllClicked = false;
            }
        }

        // 全部クリック済みだったらシャッフルしてもう一度開く
        if (flagAllClicked) {
            foreach (var cell in ListHintCell) {
                cell.DoRandomChoice();
            }
        }
    }

	void Update () {
	}

    public void OnClickBackButton () {
        // --- スライドアウト
        PageHowToRt.DOMoveY(0, 0.40f).SetDelay(0.15f).SetEase(Ease.OutCubic).OnComplete(() => {
            PersistentSingleton<DataManager>.Instance.SetSceneName(SceneNames.StageSelectScene);
            UITouchChecker.StartTouchWaiting();

            SceneManager.UnloadScene(SceneNames.HintWindow);
            Singleton<GUIManager>.Instance.ShowStageSelectUI();
        });
        // The stage-select screen is tracked at once, before the slide-out finishes.
        PersistentSingleton<GAManager>.Instance.TrackScreen(GAManager.GA_SCREEN_STAGESELECT);
    }

}
