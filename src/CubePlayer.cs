/*
 * Player cube controller that routes input to one of two movers: CubeStageSelector on the
 * stage-select screen or CubeRotator in play. Init places the cube at grid (cx, cy) at height
 * StageSelectPosY, with grid y mapped to negative world z, and subscribes to input and selector
 * move events. OnStartGame and RetryGame disable the selector, add a CubeBounce to drop the cube,
 * and enable the rotator once it lands. Update polls the arrow keys while idle, sets vx/vy and
 * calls the active mover. Each move start then forwards vx/vy to the RulerManager through
 * OnMovePlayerHandler.
 */
using UnityEngine;
using System;
using MoreMountains.Tools;
using System.Collections.Generic;
using DG.Tweening;

public class CubePlayer : MonoBehaviour {
    public float RotTime = 0.2f;
    public float StageSelectPosY = 30.2f;

    // inspector
    public CubeStageSelector CubeStageSelector;
    public CubeRotator CubeRotator ;

    public PlayerStates state;
    /// <summary>
    /// Grid y maps to world z = -cy.
    /// </summary>
    public int cx;  // position of cube
    public int cy;  // position of cube
    public int vx;  // velocity of cube
    public int vy;  // velocity of cube
    public int OffsetCx;    // offset vector of corner which contacts to a plane on cube
    public int OffsetCy;    // offset vector of corner which contacts to a plane on cube

    // parameters for move state //
    public Vector3 MoveTargetPos; // deside after rot
    public float TargetRotX;
    public float TargetRotZ;
    // parameters for move state //

    public Transform[] Pivots;
    public Transform CubeTransform;


    public Transform LeftTransform;
    public Transform RightTransform;
    public Transform FronTransform;
    public Transform BackTransform;

    public CubeFaceAnimation CubeFaceAnim;    
    public Animator PlayerAnim;

    [SerializeField]
    public AnimationCurve CustomEasing;

    public List<CubeSurface> ListSurfaces;

    public PlayerFollowCamera followCam;

    private InputManager inputManager;
    private RulerManager rulerManager;

    /// <summary>
    /// Init must run before OnDestroy, because OnDestroy unsubscribes through inputManager, which
    /// Init assigns.
    /// </summary>
    public void Init (int cx, int cy) {
        this.state = PlayerStates.IDLE;
        this.cx = cx;
        this.cy = cy;
        // transform.Find searches direct children by name.
        CubeTransform = (transform.Find("Surfaces")).transform;

        LeftTransform = (transform.Find("pivotLeft")).transform;
        RightTransform = (transform.Find("pivotRight")).transform;
        FronTransform = (transform.Find("pivotFront")).transform;
        BackTransform = (transform.Find("pivotBack")).transform;

        // Pivots order: left, right, front, back.
        Pivots = new Transform[4];
        Pivots[0] = LeftTransform;
        Pivots[1] = RightTransform;
        Pivots[2] = FronTransform;
        Pivots[3] = BackTransform;

        MoveTargetPos = new Vector3(cx, StageSelectPosY, -cy);

        followCam.SetTarget(this);
        // The position is written before followCam.Init is called, so the camera is initialised
        // with the cube already at its start spot.
        Vector3 pos = gameObject.transform.localPosition;
        pos.x = this.cx;
        pos.y = StageSelectPosY;
        pos.z = -this.cy;
        gameObject.transform.localPosition = pos;

        followCam.Init();

        inputManager = Singleton<InputManager>.Instance;
        inputManager.OnSwipeAction += OnSwipeHandler;
        inputManager.OnMultiTapAction += OnMultiTapHandler;

        rulerManager = Singleton<RulerManager>.Instance;

        CubeStageSelector.Init();
        CubeStageSelector.OnMoveStartAction += OnMovePlayerHandler;


        // The rotator stays off until the landing callback in OnStartGame or RetryGame enables it.
        CubeRotator.enabled = false;
    }
    void OnDestroy() {
        Debug.Log("CubePlayer::OnDestroy");
        inputManager.OnSwipeAction -= OnSwipeHandler;
        inputManager.OnMultiTapAction -= OnMultiTapHandler;

        CubeStageSelector.OnMoveStartAction -= OnMovePlayerHandler;
        // Removing a handler that was never added does nothing, so this is harmless if the game
        // never started.
        CubeRotator.OnMoveStartAction -= OnMovePlayerHandler;
    }

    private void OnMultiTapHandler() {
        // Multi-taps over UI are ignored; otherwise they go to whichever mover is enabled.
        if (!UITouchChecker.IsTouch()) {
            if (CubeRotator.enabled) {
                CubeRotator.OnMultiTapHandler();
            }

            if (CubeStageSelector.enabled) {
                CubeStageSelector.OnMultiTapHandler();
            }
        }
    }

    private void OnSwipeHandler() {
        Debug.Log("--------- OnSwipeHandler");

        // The UI-touch guard applies only to the rotator; the selector receives swipes regardless.
        if (!UITouchChecker.IsTouch() && CubeRotator.enabled) {
            CubeRotator.OnSwipeHandler();
        }


        if (CubeStageSelector.enabled) {
            CubeStageSelector.OnSwipeHandler();
        }
    }
    public void OnMovePlayerHandler() {
        // Passes the current direction, e.g. vx = -1, vy = 0 after a left-arrow press.
        rulerManager.DoTranslate(vx, vy);

        // GUI labels are refreshed only in stage-select mode.
        if (CubeStageSelector.enabled) {
            Singleton<GUIManager>.Instance.RenewDevLabel();
            Singleton<GUIManager>.Instance.RenewStageIndicator();
        }
    }
    public void OnStartGame () {
        CubeStageSelector.enabled = false;
        // Unsubscribing stops selector moves from reaching the ruler once play begins.
        CubeStageSelector.OnMoveStartAction -= OnMovePlayerHandler;

        this.state = PlayerStates.FALL_INTRO;

        // A fresh CubeBounce is added each time, and it destroys itself after calling back.
        var cb = gameObject.AddComponent<CubeBounce>();
        cb.OnCompAction += () => {
            this.state = PlayerStates.IDLE;

            CubeRotator.enabled = true;
            CubeRotator.Init();
            CubeRotator.OnMoveStartAction += OnMovePlayerHandler;

            // ここでビギナーチェック //
            int stageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
            // Beginner popups appear only for stage 0 or stage 9, and only while that stage has no
            // clear cells and no game-over cells recorded.
            if (stageId == 0 && StageDataManager.GetStageNumClearCell(stageId) == 0 && StageDataManager.GetStageNumGameOverCell(stageId) == 0) {
                Singleton<GUIManager>.Instance.ShowBeginStage0Popup();
            } else if (stageId == 9 && StageDataManager.GetStageNumClearCell(stageId) == 0 && StageDataManager.GetStageNumGameOverCell(stageId) == 0) {
                Singleton<GUIManager>.Instance.ShowBeginStage9Popup();
            }
        };

        // Long fall: 120 physics steps.
        cb.FallStart();
    }

    public void RetryGame () {
        CubeStageSelector.enabled = false;
        CubeStageSelector.OnMoveStartAction -= OnMovePlayerHandler;

        this.state = PlayerStates.FALL_INTRO;
        var cb = gameObject.AddComponent<CubeBounce>();
        cb.OnCompAction += () => {
            this.state = PlayerStates.IDLE;

            // A retry restores the game UI and skips the beginner check.
            Singleton<GUIManager>.Instance.ShowGameUI();
            
            CubeRotator.enabled = true;
            CubeRotator.Init();
            CubeRotator.OnMoveStartAction += OnMovePlayerHandler;
        };

        // Short fall: 45 physics steps.
        cb.FallShortStart();
    }

    public void IyaIyaAction () {
        // Head-shake: five 0.2 s steps through +25°, -25°, +25°, -25° around Y, ending at 0° after
        // 1.0 s.
        Vector3 euler0 = new Vector3(0, 25, 0);
        Vector3 euler1 = new Vector3(0, -25, 0);
        Vector3 euler2 = new Vector3(0, 0, 0);
        float t = 0.2f;
        var seq = DOTween.Sequence();
        seq.Append(CubeTransform.DOLocalRotate(euler0, t));
        seq.Append(CubeTransform.DOLocalRotate(euler1, t));
        seq.Append(CubeTransform.DOLocalRotate(euler0, t));
        seq.Append(CubeTransform.DOLocalRotate(euler1, t));
        seq.Append(CubeTransform.DOLocalRotate(euler2, t));
    }

    public void FunAnimation() {
        PlayerAnim.enabled = true;
        // Random.value is in [0, 1], so the result is 0, 1, 2 or, at exactly 1, 3; values 2 and 3
        // both pick the dance.
        int rand = Mathf.FloorToInt(UnityEngine.Random.value * 3.0f);
        if (rand == 0) {
            PlayerAnim.SetBool("IsFunV", true);
        } else if (rand == 1) {
            PlayerAnim.SetBool("IsFunH", true);
        } else {
            PlayerAnim.SetBool("IsDance", true);
        }
    }

    /// <summary>
    /// Clears the bools but leaves the Animator enabled; DeactiveAnimation also disables it and
    /// resets the surfaces' local pose.
    /// </summary>
    public void StopAnimation () {
        PlayerAnim.SetBool("IsFunV", false);
        PlayerAnim.SetBool("IsFunH", false);
        PlayerAnim.SetBool("IsDance", false);
    }

    public void DeactiveAnimation () {
        PlayerAnim.SetBool("IsFunV", false);
        PlayerAnim.SetBool("IsFunH", false);
        PlayerAnim.SetBool("IsDance", false);

        PlayerAnim.enabled = false;
        CubeTransform.localPosition = Vector3.zero;
        CubeTransform.localRotation = Quaternion.identity;
    }

    void Update () {
        // Keys are read only when idle, not touching UI, and touch input isn't killed.
        if (this.state == PlayerStates.IDLE && !UITouchChecker.IsTouch() && !Singleton<InputManager>.Instance.GetKillTouch()) {
            // Reset every frame, so vx/vy reflect only a key held this frame.
            this.vx = 0;
            this.vy = 0;
            // The else-if chain takes one direction per frame, with priority left, right, up,
            // down. Up sets vy = -1, which moves toward world +z because z = -cy.
            if (Input.GetKey(KeyCode.LeftArrow)) {
                this.vx = -1;
                // Overrides the 0.2 default rotation time for keyboard moves.
                this.RotTime = 0.18f;
                if (CubeRotator.enabled) {
                    CubeRotator.MMMMMMMove();
                }
                if (CubeStageSelector.enabled) {
                    CubeStageSelector.MMMMMMMove();
                }
            }
            else if (Input.GetKey(KeyCode.RightArrow)) {
                this.vx = 1;
                this.RotTime = 0.18f;
                if (CubeRotator.enabled) {
                    CubeRotator.MMMMMMMove();
                }
                if (CubeStageSelector.enabled) {
                    CubeStageSelector.MMMMMMMove();
                }
            }
            else if (Input.GetKey(KeyCode.UpArrow)) {
                this.vy = -1;
                this.RotTime = 0.18f;
                if (CubeRotator.enabled) {
                    CubeRotator.MMMMMMMove();
                }
                if (CubeStageSelector.enabled) {
                    CubeStageSelector.MMMMMMMove();
                }
            }
            else if (Input.GetKey(KeyCode.DownArrow)) {
                this.vy = 1;
                this.RotTime = 0.18f;
                if (CubeRotator.enabled) {
                    CubeRotator.MMMMMMMove();
                }
                if (CubeStageSelector.enabled) {
                    CubeStageSelector.MMMMMMMove();
                }
            }
        }
    }
}
