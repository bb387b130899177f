/*
 * Drives a face Animator's IsOpenEye and IsBlink bools from faceState, adding a periodic blink. A
 * frame counter cycles every 300 frames; while the eyes are open, frames 281–299 of each cycle
 * switch to Blink. Once the counter falls back under 281 and the previous state was OpenEye, the
 * face returns to OpenEye. CloseEye is entered only through SetAnimationState, which also restarts
 * the counter.
 */
using UnityEngine;

public class CubeFaceAnimation : MonoBehaviour {

    public CubeFaceStates faceState;
    public CubeFaceStates pFaceState;
    private Animator animator;
    private int time = 0;
    public CubeRotator cubeRotator;


    void Start () {
        animator = gameObject.GetComponent<Animator>();
        faceState = pFaceState = CubeFaceStates.OpenEye;
        animator.SetBool("IsOpenEye", true);
    }

	void Update () {
        UpdateAnimator();
        time++;
        if (time > 100 * 1000) {
            time = 0;
        }
        if (faceState == CubeFaceStates.OpenEye) {
            // About 19 frames of every 300 show the blink.
            if (time % 300 > 280) {
                SetAnimationState(CubeFaceStates.Blink);
            }
        }

        if (faceState == CubeFaceStates.Blink) {
            if (pFaceState == CubeFaceStates.OpenEye) {
                if (time % 300 <= 280) {
                    faceState = CubeFaceStates.OpenEye;
                }
            }
        }
    }

    private void UpdateAnimator() {
        if (faceState == CubeFaceStates.OpenEye) {
            animator.SetBool("IsOpenEye", true);
        }
        if (faceState == CubeFaceStates.CloseEye) {
            animator.SetBool("IsOpenEye", false);
        }
        if (faceState == CubeFaceStates.Blink) {
            animator.SetBool("IsBlink", true);
        } else {
            animator.SetBool("IsBlink", false);
        }
    }

    public void SetAnimationState(CubeFaceStates fState) {
        // Storing the previous state lets Update tell a timed blink apart from other transitions.
        pFaceState = faceState;
        faceState = fState;

        if (faceState == CubeFaceStates.CloseEye) {
            time = 0;
        }
    }
}
