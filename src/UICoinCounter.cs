/*
 * Shows a coin total and bounces the coin icon. Gaining coins lifts the icon to y 13 after a 0.5 s
 * delay, and spending drops it to y -70. Both settle back to y -22 with a bounce.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICoinCounter : MonoBehaviour
{

    public Text CounCountLabel;

    public Image BaseImage;


    public RectTransform HolderRt;

    public RectTransform BaseRt;

    public RectTransform IconRt;

    int dispCoin;

    public void SetNumCoin(int coin)
    {
        // The label and GetDisplayNumCoin both reflect the last value passed here.
        this.dispCoin = coin;
        CounCountLabel.text = dispCoin.ToString();
        
    }

    public int GetDisplayNumCoin()
    {
        return this.dispCoin;
    }

    public void DoGetCoinReaction()
    {

        Sequence seq = DOTween.Sequence();
        seq.SetDelay(0.5f);

        seq.Append(IconRt.DOAnchorPosY(13, 0.25f).SetEase(Ease.OutExpo));
        seq.Append(IconRt.DOAnchorPosY(-22, 0.4f).SetEase(Ease.OutBounce));

    }

    public void DoUseCoinReaction()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(IconRt.DOAnchorPosY(-70, 0.25f).SetEase(Ease.OutExpo));
        seq.Append(IconRt.DOAnchorPosY(-22, 0.4f).SetEase(Ease.OutBounce));

    }
}
