/*
 * Turns diagonal swipe, multi-tap and held-mouse input into one-cell rolls of the cube player
 * across the stage-select grid. Almost every property here forwards straight to the CubePlayer in
 * player, so that object must be assigned before anything else runs. A roll runs DoRotate →
 * MMMMMMMove, which checks the next path cell, updates grid coordinates and the DataManager's
 * selected stage and path index, sets state to ROTATE and starts a DOTween rotation of a pivot
 * transform. When the tween completes, PivotRotationComp reparents the cube, updates the direction
 * of each CubeSurface and returns state to IDLE. Because DoRotate only acts in IDLE, one roll must
 * finish before the next can start.
 */
using DG.Tweening;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キューブ型ステージセレクト用遷移先プレイヤー管理クラス
/// </summary>
public class CubeStageSelector : MonoBehaviour
{
    /// <summary>
    /// player；CubePlayer型
    /// </summary>
    public CubePlayer player;
    /// <summary>
    /// 移動開始時対応メソッドAction
    /// </summary>
    public System.Action OnMoveStartAction;
    /// <summary>
    /// InputManagerオブジェクトの参照保持
    /// </summary>
    InputManager inputManager;

    /// <summary>
    /// PathIndexX；現在のパス番号X（移動ごとに + 1 or -1）
    /// </summary>
    public int PathIndexX = 1;
    /// <summary>
    /// PathIndexY；現在のパス番号Y（移動ごとに + 1 or -1）
    /// </summary>
    public int PathIndexY = 2;

    /// <summary>
    /// 立っていいる地面Y座標
    /// </summary>
    float stageSelectPosY = 30.2f;

    ///////////////////////////////////////
    // CubePlayerのプロパティを仲介する //
    ///////////////////////////////////////

    /// <summary>
    /// プレイヤーの状態
    /// </summary>
    public PlayerStates state
    {
        // Each property in this block reads and writes the matching member of player with no
        // checks of its own, so player must be set before any of them is used.
        get { return player.state; }
        set { player.state = value; }
    }

    /// <summary>
    /// cx；X座標位置
    /// </summary>
    public int cx
    {
        get { return player.cx; }
        set { player.cx = value; }
    }

    /// <summary>
    /// cy；Y座標位置
    /// </summary>
    public int cy
    {
        get { return player.cy; }
        set { player.cy = value; }
    }

    /// <summary>
    /// velocity_x；X座標の移動方向ベクトル
    /// </summary>
    public int vx
    {
        get { return player.vx; }
        set { player.vx = value; }
    }

    /// <summary>
    /// velocity_y；Y座標の移動方向ベクトル
    /// </summary>
    public int vy
    {
        get { return player.vy; }
        set { player.vy = value; }
    }

    /// <summary>
    /// グローバルポジション移動先
    /// </summary>
    public Vector3 moveTargetPos
    {
        get { return player.MoveTargetPos; }
        set
        {
            player.MoveTargetPos = value;
        }
    }

    /// <summary>
    /// X軸回転先指定角度
    /// </summary>
    public float targetRotX
    {
        get { return player.TargetRotX; }
        set { player.TargetRotX = value; }
    }

    /// <summary>
    /// Z軸回転先指定角度
    /// </summary>
    public float targetRotZ
    {
        get { return player.TargetRotZ; }
        set { player.TargetRotZ = value; }
    }

    /// <summary>
    /// cubeTransform；キューブ型プレイヤーのTransform
    /// </summary>
    public Transform cubeTransform
    {
        // cubeTransform is the object that is reparented to a pivot for the length of each roll
        // and then moved back under this object.
        get { return player.CubeTransform; }
        set { player.CubeTransform = value; }
    }

    /// <summary>
    /// leftTransform；左面方向にピボット点を出す為の参照Transform
    /// </summary>
    public Transform leftTransform
    {
        // The left, right, front and back transforms are the roll pivots: MMMMMMMove parents
        // cubeTransform to one of them and rotates that pivot, so the cube swings about the
        // matching edge.
        get { return player.LeftTransform; }
        set { player.LeftTransform = value; }
    }

    /// <summary>
    /// rightTransform；右面方向にピボット点を出す為の参照Transform
    /// </summary>
    public Transform rightTransform
    {
        get { return player.RightTransform; }
        set { player.RightTransform = value; }
    }

    /// <summary>
    /// fronTransform；正面方向面にピボット点を出す為の参照Transform
    /// </summary>
    public Transform fronTransform
    {
        get { return player.FronTransform; }
        set { player.FronTransform = value; }
    }

    /// <summary>
    /// backTransform；背面方向にピボット点を出す為の参照Transform
    /// </summary>
    public Transform backTransform
    {
        get { return player.BackTransform; }
        set { player.BackTransform = value; }
    }

    /// <summary>
    /// 回転処理アニメーション時間
    /// </summary>
    public float rotTime
    {
        // rotTime is the tween duration of one roll, and Update and the two input handlers rewrite
        // it before rolls.
        get { return player.RotTime; }
        set { player.RotTime = value; }
    }

    /// <summary>
    /// 移動スピードから一気に減速させる独自の移動スピード曲線
    /// </summary>
    public AnimationCurve customEasing
    {
        get { return player.CustomEasing; }
        protected set { }
    }

    /// <summary>
    /// listSurfaces；キューブの6面の主面, CubeStageSelectorへのプロパティ仲介
    /// </summary>
    public List<CubeSurface> listSurfaces
    {
        get { return player.ListSurfaces; }
        protected set { }
    }

    ///////////////////////////////////
    // CubePlayerのプロパティ仲介 //
    // ここまで //
    ///////////////////////////////


    /// <summary>
    /// 初期化関数、InputManager参照の取得とパス番号の初期化
    /// </summary>
    public void Init()
    {
        // Init must run before Update, which reads inputManager every frame. PathIndexX and
        // PathIndexY are copied from the player's cx and cy, so their field defaults of 1 and 2
        // only hold until this call, and both pairs move together afterwards.
        inputManager = Singleton<InputManager>.Instance;
        PathIndexX = cx;
        PathIndexY = cy;
    }

    void Update()
    {
        // マウスドラッグ押下中
        if (Input.GetMouseButton(0))
        {
            // While the button is held, the duration shrinks by 0.8% per frame down to a floor of
            // 0.16. Starting from 0.2 it passes 0.16 after about 28 frames (0.2 × 0.992^28 ≈
            // 0.1597), so long drags roll faster.
            rotTime *= 0.992f;
            if (rotTime < 0.16f) { rotTime = 0.16f; }
        }
        // マウスドラッグ押下解除時、キューブの回転速度を基に戻す
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button restores the 0.2 duration.
            rotTime = 0.2f;
        }

        // キューブ移動の実行押下が有効状態か判定
        if (inputManager.isMoveRotEnable)
        {
            // DoRotate only acts while state is IDLE, so calling it every frame while enabled does
            // not restart a roll that is already running.
            DoRotate();
        }
    }

    /// <summary>
    /// マルチタップ時コールバックメソッド
    /// </summary>
    public void OnMultiTapHandler()
    {
        // Each entry point sets its own duration before rolling: 0.18 for multi-tap and 0.21 for
        // swipe, replacing any value left by Update.
        rotTime = 0.18f;
        DoRotate();
    }

    /// <summary>
    /// スワイプ動作時コールバックメソッド
    /// </summary>
    public void OnSwipeHandler()
    {
        rotTime = 0.21f;
        DoRotate();
    }

    /// <summary>
    /// スワイプ方向からTileを移動/回転する
    /// </summary>
    void DoRotate()
    {
        // ポップアップOpen中はタイル移動できない
        if (
            (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.HintWindow) ||
            (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.MenuWindow) ||
            (PersistentSingleton<DataManager>.Instance.CurSceneName == SceneNames.ShopWindow)
        ) { return; }

        // Diagonal swipes map onto grid axes: UpLeft gives vx -1, DownRight vx +1, UpRight vy -1
        // and DownLeft vy +1. vx and vy are cleared first, so at most one of them is nonzero. Any
        // other swipe value leaves both at zero, and no move is made.
        if (state == PlayerStates.IDLE)
        {
            vx = 0; vy = 0;
            if (inputManager.swipeDirection == SwipeDirection.UpLeft)
            {
                vx = -1;
                MMMMMMMove();
            }
            else if (inputManager.swipeDirection == SwipeDirection.DownRight)
            {
                vx = 1;
                MMMMMMMove();
            }
            else if (inputManager.swipeDirection == SwipeDirection.UpRight)
            {
                vy = -1;
                MMMMMMMove();
            }
            else if (inputManager.swipeDirection == SwipeDirection.DownLeft)
            {
                vy = 1;
                MMMMMMMove();
            }
        }
    }

    /// <summary>
    /// Tile移動処理
    /// </summary>
    public void MMMMMMMove()
    {
        // The checks below run in order and each returns early, leaving position and state
        // untouched: an absent cell, a monolith hit, a cell that is not movable, and then a jump
        // in path order.
        if (vx != 0 || vy != 0)
        {
            // 次のPathIndexが配列範囲内かつ、
            // 移動先が不可領域(BIT_PATH_STATE_NONE)なら処理終了
            int nextPathCell = PathDataHelper.GetPathCell(
                PathIndexX + vx,
                PathIndexY + vy
            );
            // The neighbour cell at the current path index plus (vx, vy) is fetched, and a value
            // equal to BIT_PATH_STATE_NONE ends the move.
            if (nextPathCell == BitFlags.BIT_PATH_STATE_NONE) { return; }

            // モノリスへの衝突がある場合は衝突表現を行って処理終了
            // 例外で、プレイ中のモノリス処理はスルーする
            if (
                ((nextPathCell & BitFlags.BIT_PATH_STATE_MONOLITH_ON) != 0) &&
                (state != PlayerStates.PAUSE))
            {
                // 衝突したモノリスを取得できたらモノリスhit処理
                int monolithIndex = PathDataHelper.GetMonolithIndex();
                // A monolith hit plays a sound, shows a popup, shakes the camera, notifies
                // SelectLevel and stops. When GetMonolithIndex returns -1, the code falls through
                // to the movable check instead. The whole monolith check is skipped while state is
                // PAUSE.
                if (monolithIndex != -1)
                {
                    AudioPlayer.PlaySe(Const.SE_COLLIDE_MONOLITH);
                    Singleton<GUIManager>.Instance.ShowFillHitMonolithPopup(monolithIndex);
                    Singleton<GUIManager>.Instance.CameraShake();
                    Singleton<GameMainScene>.Instance.SelectLevel.PlayerHitMonolith();
                    return;
                }
            }

            // 次の移動先が移動可能でないなら処理終了
            if ((nextPathCell & BitFlags.BIT_PATH_STATE_MOVABLE) == 0) { return; }

            // 移動先・先抜けエラー回避
            int nextPathIndices = StageSelectCellManager.GetPathIndicesIndex(
                PathIndexX + vx,
                PathIndexY + vy
            );
            int curPathIndices = PersistentSingleton<DataManager>.Instance.GetCurrentStageSelectPathIndicesIndex();
            // Moves are limited to neighbouring entries along the path order. With a current index
            // of 4, a next index of 3 or 5 passes but 6 is rejected, even when the cells are
            // adjacent on the grid.
            if (Mathf.Abs(curPathIndices - nextPathIndices) > 1) { return; }

            // Grid coordinates and path indices advance by the same delta, which keeps the two
            // pairs in step as Init set them.
            cx += vx; // 実座標にX移動差分を足す
            cy += vy; // 実座標にY移動差分を足す

            // 次の移動先へバスインデックス回転
            PathIndexX += vx;
            PathIndexY += vy;

            // NormalかHardのステージを押下したらチェック
            // この時点で、移動先のステージIDを取得
            if (
                (nextPathCell & BitFlags.BIT_PATH_STATE_EXIST) != 0 &&
                (nextPathCell & BitFlags.BIT_PATH_STATE_START) == 0 &&
                (nextPathCell & BitFlags.BIT_PATH_STATE_GOAL) == 0
                )
            {
                // 下位8ビットより上がステージID
                int stageId = (nextPathCell >> 8);
                // The stage ID sits above the low 8 bits; for example, a cell value of 0x0305
                // gives stageId 3. Start and goal cells, and cells without the EXIST bit, select
                // -1 instead.
                PersistentSingleton<DataManager>.Instance.SetSelectedStageId(stageId);
            }
            else
            {
                PersistentSingleton<DataManager>.Instance.SetSelectedStageId(-1); // -1は無効値
            }

            // データ管理側に現在のパスインデックス値をセットしていく
            PersistentSingleton<DataManager>.Instance.SetStageSelectPathIndicesIndex(nextPathIndices);
            // The roll is committed from here on: state becomes ROTATE before the tween starts,
            // which blocks DoRotate until PivotRotationComp sets it back to IDLE.
            state = PlayerStates.ROTATE;

            // 遷移先のTile把握
            moveTargetPos = new Vector3(cx, stageSelectPosY, -cy);
            // moveTargetPos maps grid (cx, cy) to world (cx, 30.2, -cy); for example, cx 2 and cy
            // 3 give (2, 30.2, -3). OnMoveStartAction is then invoked so listeners learn the move
            // began.
            OnMoveStartAction();
            // Moves along X and moves along Y play different sound effects.
            if (Mathf.Abs(vx) > 0) { AudioPlayer.PlaySe(Const.SE_FILL_MOVE_XYLO1); }
            else if (Mathf.Abs(vy) > 0) { AudioPlayer.PlaySe(Const.SE_FILL_MOVE_XYLO2); }
        }

        // This block runs when the block above committed a move in this call, or when state was
        // already ROTATE. Each tween's OnComplete hands control to PivotRotationComp.
        if (state == PlayerStates.ROTATE)
        {
            // X軸の回転
            if (vy == 0)
            {
                if (vx == 1)
                {
                    targetRotZ = -90;
                    // A value of -90 is normalised to 270, so targetRotZ stays within 0 to 360.
                    // The other three directions store their angle as given.
                    if (targetRotZ < 0) { targetRotZ = 360 + targetRotZ; }
                    // The cube is parented to the pivot before the pivot rotates, so it swings
                    // around the pivot's edge rather than its own centre.
                    cubeTransform.parent = rightTransform;
                    rightTransform.DORotate(new Vector3(0, 0, targetRotZ), rotTime, RotateMode.Fast)
                        .SetEase(customEasing)
                        .OnComplete(() => PivotRotationComp());
                }
                else if (vx == -1)
                {
                    targetRotZ = 90;

                    cubeTransform.parent = leftTransform;
                    leftTransform.DORotate(new Vector3(0, 0, targetRotZ), rotTime, RotateMode.Fast)
                        .SetEase(customEasing)
                        .OnComplete(() => PivotRotationComp());
                }
            }

            // Y軸の回転
            else if (vx == 0)
            {
                if (vy == 1)
                {
                    // A vy of +1 rolls about the back pivot by -90 degrees on X, and a vy of -1
                    // rolls about the front pivot by +90.
                    targetRotX = -90;

                    cubeTransform.parent = backTransform;
                    backTransform.DORotate(new Vector3(targetRotX, 0, 0), rotTime, RotateMode.Fast)
                        .SetEase(customEasing).OnComplete(() => PivotRotationComp());
                }
                else if (vy == -1)
                {
                    targetRotX = 90;

                    cubeTransform.parent = fronTransform;
                    fronTransform.DORotate(new Vector3(targetRotX, 0, 0), rotTime, RotateMode.Fast)
                        .SetEase(customEasing).OnComplete(() => PivotRotationComp());
                }
            }
        }
    }

    /// <summary>
    /// 移動&回転後のプレイヤー再設定処理
    /// </summary>
    void PivotRotationComp()
    {
        // The pivot parenting is undone and the object snaps to the exact grid position (cx, 30.2,
        // -cy), so float drift from the tween does not build up over many rolls.
        cubeTransform.parent = this.gameObject.transform;
        cubeTransform.localPosition = Vector3.zero;
        this.gameObject.transform.localPosition = new Vector3(cx, stageSelectPosY, -cy);

        // X/Y座標方向ベクトル（差分歪みを整える）
        float dx = 0;
        float dy = 0;
        // dx and dy come from the swipe direction as read from the input manager when the tween
        // completes.
        if (inputManager.swipeDirection == SwipeDirection.UpLeft) { dx = -1; }
        if (inputManager.swipeDirection == SwipeDirection.DownRight) { dx = 1; }
        if (inputManager.swipeDirection == SwipeDirection.UpRight) { dy = 1; }
        if (inputManager.swipeDirection == SwipeDirection.DownLeft) { dy = -1; }

        // 4点ピボット座標調整
        foreach (Transform t in player.Pivots)
        {
            Vector3 pos = t.localPosition;
            pos.x += dx;
            pos.z += dy;
            // Each pivot's local rotation is reset to identity, so the next roll tweens from a
            // zero angle again.
            t.localRotation = Quaternion.identity;
        }

        // キューブof各々surface bind と回転のセット
        foreach (CubeSurface cs in listSurfaces)
        {
            // Each surface updates its facing from the same vx and vy that drove the tween, which
            // keeps directon in line with how the mesh now sits.
            cs.ChangeDirection(vx, vy);
        }

        // 移動&回転状態フラグの戻し
        if (state == PlayerStates.ROTATE)
        {
            // Only ROTATE is turned back into IDLE, so a state set elsewhere during the tween,
            // such as PAUSE, is kept.
            state = PlayerStates.IDLE;
        }
    }
}
