/*
 * Turns mouse input and IT_Gesture swipe and multi-tap events into one of four diagonal
 * SwipeDirection values and calls the matching callbacks. The first swipe event of a press sets
 * the direction and calls OnSwipeAction. While the button stays down, Update works the direction
 * out again from the drag and sets isMoveRotEnable. A multi-tap chooses the screen quadrant of the
 * tap. All input is ignored while isKillTouch is set, and it starts set, so SetKillTouch(false,
 * ...) must be called before any input is handled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public enum SwipeDirection
{
    UpRight = 0,
    UpLeft,
    DownLeft,
    DownRight,
}

public class InputManager : Singleton<InputManager>
{
    public Camera MainCam;

    public SwipeDirection swipeDirection { get; protected set; }

    public System.Action OnSwipeAction;

    public System.Action OnSwipeStartAction;
    public System.Action OnSwipeEndAction;
    public System.Action OnMultiTapAction;

    /// <summary>
    /// Set by the first swipe of a press and cleared when the button is released. It blocks repeat
    /// OnSwipeAction calls and turns on drag tracking in Update.
    /// </summary>
    public bool bAlreadySwiped;

    public bool isTouch;

    public bool isMoveRotEnable;

    private Vector2 tapStartPos;

    private bool isKillTouch = true;

    /// <summary>
    /// Counts frames only while touching after a swipe, and is reset to 0 on release.
    /// </summary>
    private int cnt;

    /// <summary>
    /// A public copy of isKillTouch, updated only in SetKillTouch.
    /// </summary>
    public bool aaaaKillTouch;

    private void Awake()
    {
        swipeDirection = SwipeDirection.UpRight;
    }

    /// <summary>
    /// pos is used only in the log, to record where the call came from.
    /// </summary>
    public void SetKillTouch(bool IsKill, string  pos)
    {
        isKillTouch = IsKill;

        aaaaKillTouch = isKillTouch;

        Debug.LogFormat("<color=yellow>#################################################### KILL TOUCH  IsKill = {0},  from {1}</color>", IsKill, pos);
    }

    public bool GetKillTouch()
    {
        return isKillTouch;
    }

    private void Update()
    {
        if (isKillTouch)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
            tapStartPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            bAlreadySwiped = false;
            isTouch = false;
            cnt = 0;

            this.isMoveRotEnable = false;
        }

        if (isTouch && bAlreadySwiped)
        {
            cnt++;
            // Tracking begins on the eleventh such frame. It uses the whole drag from the press
            // point, not the movement in one frame. A press at (100,100) with the pointer now at
            // (60,140) gives (-40,40), so UpLeft. A value of zero counts as right or up.
            if (cnt > 10)
            {
                this.isMoveRotEnable = true;

                Vector2 touchPos = Input.mousePosition;

                Vector2 Tourvec = touchPos - tapStartPos;

                if (Tourvec.x < 0)
                {
                    if (Tourvec.y < 0)
                    {
                        swipeDirection = SwipeDirection.DownLeft;
                    }
                    else
                    {
                        swipeDirection = SwipeDirection.UpLeft;
                    }
                }
                else
                {
                    if (Tourvec.y < 0)
                    {
                        swipeDirection = SwipeDirection.DownRight;
                    }
                    else
                    {
                        swipeDirection = SwipeDirection.UpRight;
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so a disabled instance gets no gesture events.
        IT_Gesture.onSwipeE += OnSwipe;
        IT_Gesture.onMultiTapE += OnMultiTap;
    }

    void OnDisable()
    {
        IT_Gesture.onSwipeE -= OnSwipe;
        IT_Gesture.onMultiTapE -= OnMultiTap;
    }

    void OnSwipe(SwipeInfo swipeInfo)
    {
        if (isKillTouch)
            return;

        // Later swipe events in the same press leave the direction alone and only keep the flag
        // set.
        if (!bAlreadySwiped)
        {
            swipeDirection = CheckSwipeDirection(swipeInfo.direction);
            OnSwipeAction();
        }

        bAlreadySwiped = true;
    }

    private void OnMultiTap(Tap tap)
    {
        if (isKillTouch)
            return;

        // The position is taken from the screen centre. On a 1920x1080 screen, a tap at (1500,200)
        // gives (540,-340), so DownRight.
        float x = (float)tap.pos.x - Screen.width * 0.5f;
        float y = (float)tap.pos.y - Screen.height * 0.5f;

        if (x < 0)
        {
            if (y < 0)
            {
                swipeDirection = SwipeDirection.DownLeft;
            }
            else
            {
                swipeDirection = SwipeDirection.UpLeft;
            }
        }
        else
        {
            if (y < 0)
            {
                swipeDirection = SwipeDirection.DownRight;
            }
            else
            {
                swipeDirection = SwipeDirection.UpRight;
            }
        }

        OnMultiTapAction();
    }

    private SwipeDirection CheckSwipeDirection(Vector2 direction)
    {
        float xx = direction.x;
        float yy = direction.y;
        // Atan2 returns an angle from -180 to 180 degrees.
        float radian = Mathf.Atan2(yy, xx);
        float angle = radian * Mathf.Rad2Deg;
        string msg = string.Empty;
        if (angle < 0.0f)
        {
            // 360도로 변환
            angle += 360f;
        }

        // Each range includes its upper end, so exactly 90 is UpRight and exactly 180 is UpLeft.
        // An angle of 0, a swipe straight right or a zero vector, matches no range and falls
        // through to UpRight.
        if (angle <= 90 && angle > 0)
        {
            return SwipeDirection.UpRight;
        }
        else
        if (angle <= 180 && angle > 90)
        {
            return SwipeDirection.UpLeft;
        }
        else
        if (angle <= 270 && angle > 180)
        {
            return SwipeDirection.DownLeft;
        }
        else
        if (angle <= 360 && angle > 270)
        {
            return SwipeDirection.DownRight;
        }

        return SwipeDirection.UpRight;
    }
}
