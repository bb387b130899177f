/*
 * Keeps the camera at a fixed offset from a CubePlayer and eases it toward the player every
 * physics step. It can also make a drop-in move from above. SetTarget has to run before Init or
 * FixedUpdate, because it places the camera at the base point and works out the offset from that
 * point. StartCameraMoveDown turns IsFollowing off while its tween runs, and FixedUpdate starts
 * tracking again once the flag is set back.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerFollowCamera : MonoBehaviour
{

    public CubePlayer player;

    private Vector3 offset;

    private Vector3 originalPosition;

    private Vector3 BASE_POSITION = new Vector3(11.6f, 11.5f, -11.6f);

    public bool IsFollowing = true;

    public void SetTarget(CubePlayer target)
    {
        player = target;

        Vector3 pos = new Vector3(BASE_POSITION.x, BASE_POSITION.y, BASE_POSITION.z);
        transform.position = pos;
        originalPosition = pos;

        // The offset is measured from the player's world position. Init and FixedUpdate add it to
        // localPosition or MoveTargetPos to get the camera target.
        offset = pos - player.gameObject.transform.position;
    }

    public void Init()
    {
        Vector3 p = this.player.transform.localPosition + this.offset;
        transform.position = p;
    }


    public void StartCameraMoveDown()
    {
        if (!DataManager.Instance.IsRestart)
        {
            IsFollowing = false;

            Vector3 pos = transform.position;
            float orgY = pos.y;
            // The camera jumps 40 units above its current height and tweens back down over 5
            // seconds. Following stays off until OnComplete, so FixedUpdate does not fight the
            // tween.
            pos.y += 40;
            transform.position = pos;

            transform.DOMoveY(orgY, 5).SetEase(Ease.InOutSine).OnComplete(() =>
           {
               IsFollowing = true;
           });
        }
        else
        {
            IsFollowing = true;
        }
    }

    void FixedUpdate()
    {
        if (this.player != null)
        {
            // vel is recreated every step, so SmoothDamp carries no velocity from one frame to the
            // next. Smooth time is 0.02 s while the player is idle and 0.06 s toward MoveTargetPos
            // otherwise.
            Vector3 vel = Vector3.zero;
            if (IsFollowing)
            {
                if (this.player.state == PlayerStates.IDLE)
                {
                    Vector3 p = this.player.transform.localPosition + this.offset;
                    this.transform.position = Vector3.SmoothDamp(this.transform.position, p, ref vel, 0.02f);
                }
                else
                {
                    Vector3 p = this.player.MoveTargetPos + this.offset;
                    this.transform.position = Vector3.SmoothDamp(this.transform.position, p, ref vel, 0.06f);
                }
            }
        }
    }
}
