/*
 * Drives a floating block with a face on the path grid. While isLaunch is false, Update bobs
 * BlackCubeTransform on a sine wave. JustLaunch and LaunchToNext tween the block upward and fade
 * its sprites with DOTween. LaunchToNext then moves the whole object to the cell for the path
 * index from PathDataHelper and drops the block back down. isLaunch is cleared only when that drop
 * finishes or when SetMonolithPosition places the object directly. The face opens and closes
 * through an Animator bool plus a colour tween, and PlayerHitMe closes the eyes again after a
 * timer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MonolithObject : PoolObject
{
    public static PoolManager<MonolithObject> Pool = null;

    public Transform BlackCubeTransform = null;
    public SpriteRenderer LightRightSr = null;
    public SpriteRenderer LightFrontSr = null;
    public SpriteRenderer MattSr = null;
    public Animator FaceAnim = null;
    public SpriteRenderer FaceSpriteRenderer = null;

    /// <summary>
    /// Bobbing phase in radians. It only advances while the block is not launched.
    /// </summary>
    private float theta = 0f;
    private bool isLaunch = false;
    private float launchPosY = 0f;
    private float basePosY = 0.4f;

    private Color32 CloseEyeColor = new Color32(20, 20, 20, 255);
    private Color32 OpenEyeColor = new Color32(247, 247, 247, 255);

    void Start()
    {
        // The face starts with its eyes closed.
        FaceSpriteRenderer.color = CloseEyeColor;
    }

    void Update()
    {
        if (isLaunch == false)
        {
            // At 0.04 per frame, one full bob cycle takes about 157 frames.
            theta += 0.04f;
            if( theta > 2f * Mathf.PI )
            {
                theta = 0f;
            }
            Vector3 pos = BlackCubeTransform.localPosition;
            // The block swings 0.13 around basePosY, so its y stays between 0.27 and 0.53.
            pos.y = Mathf.Sin(theta) * 0.13f + basePosY;
            BlackCubeTransform.localPosition = pos;
        }
    }

    public void JustLaunch()
    {
        Debug.LogFormat( "<color=yellow>JustLaunch</color>" );
        isLaunch = true;
        // The launch height is recorded so that SetLaunchPosition can put the block back at the
        // same point.
        launchPosY = BlackCubeTransform.localPosition.y;
        // The block rises to local y 10 over 0.8 s, speeding up as it goes.
        BlackCubeTransform.DOLocalMoveY( 10f, 0.8f ).SetEase(Ease.InExpo);
        LightRightSr.DOColor( new Color32(255, 255, 255, 0), 0.8f );
        LightFrontSr.DOColor( new Color32(255, 255, 255, 0), 0.8f );
        // The matt fades out in 0.3 s, faster than the two lights.
        MattSr.DOColor( new Color32(227, 124, 123, 0), 0.3f );

    }

    /// <summary>
    /// Restores the look from before the launch: the block at launchPosY, both lights fully opaque
    /// and the matt at alpha 230. isLaunch is left unchanged, so bobbing stays stopped if it was
    /// stopped.
    /// </summary>
    public void SetLaunchPosition()
    {
        Debug.LogFormat( "<color=yellow>SetLaunchPosition</color>" );
        Vector3 pos = BlackCubeTransform.localPosition;
        pos.y = launchPosY;
        BlackCubeTransform.localPosition = pos;
        LightRightSr.color = new Color32(255, 255, 255, 255);
        LightFrontSr.color = new Color32(255, 255, 255, 255);
        MattSr.color = new Color32(227, 124, 123, 230);
    }

    public void LaunchToNext()
    {
        Debug.LogFormat( "<color=yellow>LaunchToNext</color>" );
        LightRightSr.DOColor( new Color32(255, 255, 255, 0), 0.8f );
        LightFrontSr.DOColor( new Color32(255, 255, 255, 0), 0.8f );
        MattSr.DOColor( new Color32(227, 124, 123, 0), 0.3f );
        isLaunch = true;
        // The object is relocated only in the completion callback, after the block has risen out
        // of view.
        BlackCubeTransform.DOLocalMoveY( 10f, 0.8f ).SetEase(Ease.InExpo).OnComplete( ()=> {
            int monolithPathIndex = PathDataHelper.GetMonolithOnPathIndex();
            Debug.Log("LaunchAndLandToNextPosition monolithPathIndex = " + monolithPathIndex );

            // When the index is -1, nothing is moved: isLaunch stays true and the sprites stay
            // faded.
            if( monolithPathIndex != -1 )
            {
                Vector2 positionInt2 = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex(monolithPathIndex);

                // The grid x maps to local x and the grid y maps to negative local z.
                gameObject.transform.localPosition = new Vector3( positionInt2.x, 0.5f, -positionInt2.y );
                LightRightSr.color = new Color32(255, 255, 255, 230);
                LightFrontSr.color = new Color32(255, 255, 255, 230);
                MattSr.color = new Color32(227, 124, 123, 230);
                // The block drops to 0.5 over 1.4 s, slowing at the end, and bobbing resumes only
                // once the drop has finished.
                BlackCubeTransform.DOLocalMoveY(0.5f, 1.4f).SetEase(Ease.OutQuart).OnComplete( () => {
                    isLaunch = false;
                });
            }
        });
    }

    /// <summary>
    /// Places the object the same way as the landing in LaunchToNext, but with no animation, and
    /// clears isLaunch at once.
    /// </summary>
    public void SetMonolithPosition()
    {
        int monolithPathIndex = PathDataHelper.GetMonolithOnPathIndex();
        Debug.Log("SetPosition monolithPathIndex = " + monolithPathIndex );

        if( monolithPathIndex != -1 )
        {
            Vector2 positionInt2 = StageSelectCellManager.GetFieldCellIndexXYFromPathIndex(monolithPathIndex);

            gameObject.transform.localPosition = new Vector3( positionInt2.x, 0.5f, -positionInt2.y );
            LightRightSr.color = new Color32(255, 255, 255, 230);
            LightFrontSr.color = new Color32(255, 255, 255, 230);
            MattSr.color = new Color32(227, 124, 123, 230);
            isLaunch = false;
        }        
    }

    /// <summary>
    /// The string-based StopCoroutine matches the string-based StartCoroutine below. It restarts
    /// the timer, so repeated hits keep the eyes open until 1.4 s after the last hit.
    /// </summary>
    public void PlayerHitMe()
    {
        Debug.Log("PlayerHitMe");
        FaceAnim.SetBool("IsOpenEye", true);
        // The colour change waits 0.1 s after the Animator flag is set.
        FaceSpriteRenderer.DOColor(OpenEyeColor, 0.2f).SetDelay(0.1f);
        StopCoroutine("WaitForCloseEye");
        StartCoroutine("WaitForCloseEye");
    }

    IEnumerator WaitForCloseEye()
    {
        yield return new WaitForSeconds(1.4f);
        CloseEye();
    }

    public void CloseEye()
    {
        // Closing has no delay, unlike opening.
        FaceSpriteRenderer.DOColor(CloseEyeColor, 0.2f);
        FaceAnim.SetBool("IsOpenEye", false);
    }
    /// <summary>
    /// Opens the eyes the same way as PlayerHitMe, but starts no close timer.
    /// </summary>
    public void OpenEye()
    {
        FaceAnim.SetBool("IsOpenEye", true);
        FaceSpriteRenderer.DOColor(OpenEyeColor, 0.2f).SetDelay(0.1f);
    }


}
