/*
 * Tracks the moves left in a stage, shows the countdown through GUIManager, and turns the moves
 * left into a score of 1 to 3 when the stage is cleared. SetMoveMax must run before moves are
 * counted, and AddCountEnergy raises the limit later. Clearing the stage and losing it both report
 * to StageDataManager first and then to GameMainScene.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public class GameManager : Singleton<GameManager>
{
    private GUIManager guiManager;

    private int moveCnt;

    private int lastMove;

    private int missionMoveMax;
    private int moveMax = 50;

    private void Start()
    {
        guiManager = GUIManager.Instance;
    }

    public void SetMoveMax(int cnt)
    {
        this.moveCnt = 0;
        // Setting lastMove to the full limit keeps CheckLastMoveCountIsZero false until moves are
        // spent, unless cnt is 0.
        this.moveMax = this.lastMove = this.missionMoveMax = cnt;
    }

    public void AddCountEnergy(int energy)
    {
        // Only the limit changes here, so lastMove and the countdown shown stay the same until the
        // next AddMoveCount.
        this.moveMax += energy;
    }

    public void ResetCount()
    {
        moveCnt = 0;
    }

    public void AddMoveCount()
    {
        moveCnt++;

        // With moveMax 50, the 48th move gives lastMove 2. A negative value is stored but not sent
        // to the GUI.
        lastMove = moveMax - moveCnt;

        if(lastMove >= 0)
        {
            string str = string.Format("{0}", lastMove);
            guiManager.SetCountDown(lastMove);
        }
    }

    public bool CheckLastMoveCountIsZero()
    {
        // Only exactly zero counts, so a lastMove below zero returns false.
        if (lastMove == 0)
            return true;

        return false;
    }

    public void OnGameClearTest(int score)
    {
        StageDataManager.OnGameClear(score);
        GameMainScene.Instance.OnGameClear();
    }

    public void OnGameClear()
    {
        int score = 1;

        // Five or more moves left gives 3, two to four gives 2, and fewer gives 1. For example,
        // lastMove 3 gives 2.
        if (lastMove >= 5)
        {
            score = 3;
        }
        else
        if (lastMove >= 2)
        {
            score = 2;
        }
        else
        {
            score = 1;
        }

        Debug.LogFormat("<color=yellow>OnGameClear score = {0}</color>", score);

        StageDataManager.OnGameClear(score);
        GameMainScene.Instance.OnGameClear();
    }

    public void OnGameOver()
    {
        StageDataManager.OnGameOver();
        GameMainScene.Instance.OnGameOver();
    }


}
