/*
 * Shows one colour goal. Init sets the swatch from a colour bit value and the label to
 * "0/MotherNum". SetFillCount updates the label; only when the count rises above the previous one
 * does it bring the item to the front and pulse it to 1.56 scale and back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIFillMission : MonoBehaviour
{

    public Image FillColorImage;

    public Text FilledCountLabel;

    public int MotherNum { get; protected set; }
    public int ColorBinary { get; protected set; }
    public int ColorCount;

    public RectTransform MyRt;


    float reactionSize = 140;
    float defSize = 128;

    public void Init(int colBinary, int mothNum) {
        ColorBinary = colBinary;
        MotherNum = mothNum;

        ColorCount = 0;

        FillColorImage.color = FillColors.GetColor32FromBinary(ColorBinary);
        FilledCountLabel.text = string.Format("{0}/{1}", ColorCount, MotherNum);

    }

    public void SetFillCount(int count)
    {
        
        FilledCountLabel.text = string.Format("{0}/{1}", count, MotherNum);

        if (count > ColorCount) {
            MyRt.transform.SetAsLastSibling();
            //エレメントが増えたときだけエフェクト
            Sequence seq = DOTween.Sequence();
            seq.Append(MyRt.DOScale(1.56f, 0.03f).SetEase(Ease.InSine));
            seq.Append(MyRt.DOScale(1.0f, 0.28f).SetEase(Ease.OutCubic));
        }

        // The count is stored after the comparison, so the next call compares against it. Equal or
        // lower counts update the text without the pulse.
        ColorCount = count;
    }
}
