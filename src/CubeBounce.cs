/*
 * Drops the object's local position onto a rest height of 0.5 with hand-rolled gravity and a
 * damped bounce, stepped in FixedUpdate. FallStart and FallShortStart choose the variant: the
 * first runs 120 physics steps from zero gravity, the second 45 steps from a stronger start. When
 * the count runs out, OnCompAction is invoked and the component removes itself. OnCompAction must
 * be assigned before that point, as it is called without a check.
 */
using UnityEngine;
using System;

public class CubeBounce : MonoBehaviour {

    /// <summary>
    /// Each bounce keeps 30% of the speed.
    /// </summary>
    private float decay = 0.3f;

    private float vy;
    private float grav;
    public CubeRotator cubeRotator;
    public Action OnCompAction;
    public int timeCount;

    private bool isFall;
    private bool isFallShort;

    private bool isSoundPlayed;

    void Awake () {
        timeCount = 0;
    }

    public void FallStart () {
        grav = 0;
        isFall = true;

        isSoundPlayed = false;
        
    }

    public void FallShortStart() {
        grav = 0.06f;
        isFallShort = true;

        isSoundPlayed = false;
    }
	void FixedUpdate () {
        if (isFall) {
            timeCount++;

            Vector3 pos = gameObject.transform.localPosition;
            // vy is downward speed. grav grows by 0.0004 per step up to 0.03; on the short fall
            // the first step still adds 0.06 before the cap lowers grav to 0.03.
            vy += grav;
            pos.y -= vy;
            grav += 0.0004f;
            if (grav > 0.03f) {
                grav = 0.03f;
            }
            if (pos.y < 0.5f) {
                if (!isSoundPlayed) {
                    isSoundPlayed = true;
                    AudioPlayer.PlaySe(Const.SE_FALL_LAND);
                }
                // Reflect and damp at the floor: vy = 0.5 becomes -0.15, so the cube moves up at
                // 0.15 per step.
                vy = -vy;
                vy *= decay;
                pos.y = 0.5f;
            }
            gameObject.transform.localPosition = pos;

            // Destroy(this) removes only this component, so the GameObject and its position stay.
            if (timeCount > 120) {
                OnCompAction();
                Destroy(this);
            }
        }

        if (isFallShort) {
            timeCount++;

            Vector3 pos = gameObject.transform.localPosition;
            vy += grav;
            pos.y -= vy;
            grav += 0.0004f;
            if (grav > 0.03f) {
                grav = 0.03f;
            }
            if (pos.y < 0.5f) {
                if (!isSoundPlayed) {
                    isSoundPlayed = true;
                    AudioPlayer.PlaySe(Const.SE_FALL_LAND);
                }
                vy = -vy;
                vy *= decay;
                pos.y = 0.5f;
            }
            gameObject.transform.localPosition = pos;

            // The short fall ends after 45 steps instead of 120.
            if (timeCount > 45) {
                OnCompAction();
                Destroy(this);
            }
        }

    }
}
