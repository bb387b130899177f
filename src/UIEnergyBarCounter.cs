/*
 * Displays an energy bar count and resizes its backing panel to fit the number of digits, shifting
 * the holder left so longer numbers fit. DoGetEnergyBarReaction bounces the icon up to y 13 and
 * back to y -12.6.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIEnergyBarCounter : MonoBehaviour
{

    public Text BarCountLabel;

    public Image BaseImage;

    public RectTransform HolderRt;

    public RectTransform BaseRt;

    public RectTransform IconRt;

    int dispBar;

    public void SetNumBar(int numBar) {
        this.dispBar = numBar;
        this.BarCountLabel.text = this.dispBar.ToString();

        // Length counts characters, so a minus sign in a negative value widens the panel like a
        // digit would.
        int length = this.BarCountLabel.text.Length;
        float orgPosi = -202f;

        //一文字目はデフォルト

        Vector2 baseSize = this.BaseRt.sizeDelta;
        // For 3 digits the width is 150 + 2*15 = 180 and the holder x is -170 - 28 - 202 = -400.
        // One digit gives 150 and -372.
        baseSize.x = 150 + (length - 1) * 15;
        BaseRt.sizeDelta = baseSize;

        Vector3 holderPos = this.HolderRt.localPosition;
        holderPos.x = - 170 - ((length - 1) * 14) + orgPosi;
        this.HolderRt.localPosition = holderPos;
    }

    public int GetDisplayNumBar() {
        return this.dispBar;
    }


    public void DoGetEnergyBarReaction()
    {

        Sequence seq = DOTween.Sequence();
        seq.Append(IconRt.DOAnchorPosY(13, 0.25f).SetEase(Ease.OutExpo));
        seq.Append(IconRt.DOAnchorPosY(-12.6f, 0.4f).SetEase(Ease.OutBounce));

    }
}
