/*
 * Drives the move counter, a number label with a rotating ring image. SetCountMax stores the
 * limit. DoCountUpAnimation counts from 0 up to that limit while spinning the ring, and
 * DoCountUpAnimationWithEnergyBar adds energy on top of the value already shown. SetCountDown
 * turns the ring a quarter turn per step. SetLabelColorAndSize blends colour and size toward the
 * warning look once the count is 15 or below. Both count-up methods block touch through
 * InputManager until their ring tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoveCounter : MonoBehaviour
{

    public Text CounterLabel;
    public RectTransform CounterLabelRt;

    public RectTransform MoveRotRt;

    public Image MoveRotImage;

    public RectTransform MoveRotImageRt;

    int maxCount;

    int defaultFontSize = 46;
    int worningFontSize = 84;

    Vector2 defaultMoveRotImageSize = new Vector2(136, 135);
    Vector2 worningMoveRotImageSize = new Vector2(192, 191);

    public void Reset()
    {
        // Undoes any warning look by restoring the default colour, font size and ring size.
        CounterLabel.text = "0";

        MoveRotImage.color = FillColors.DefaultLabelColor;
        CounterLabel.color = FillColors.DefaultLabelColor;
        CounterLabel.fontSize = defaultFontSize;
        MoveRotImageRt.sizeDelta = defaultMoveRotImageSize;
    }


    public void SetCountMax(int maxCnt)
    {
        this.maxCount = maxCnt;
        CounterLabel.text = this.maxCount.ToString();
        MoveRotRt.localRotation = Quaternion.identity;
    }

    public void DoCountUpAnimation()
    {

        InputManager.Instance.SetKillTouch(true, "UIMoveCounter.DoCountUpAnimation");

        CounterLabel.text = "0";

        int cnt = 0;
        // The tween writes into the local cnt, and OnUpdate copies it into the label each frame.
        // The ring spin takes 1 s against 0.8 s for the count, so touch is released after the
        // number has settled.
        DOTween.To(() => cnt, (x) => cnt = x, maxCount, 0.8f).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            CounterLabel.text = cnt.ToString();
        });


        Quaternion q = MoveRotRt.localRotation;
        Vector3 eular = q.eulerAngles;
        // The target angle is set to 720 outright. With FastBeyond360 that makes two full turns
        // when starting from 0, the angle SetCountMax leaves.
        eular.z = 720;
        MoveRotRt.DOLocalRotate(eular, 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).OnComplete(()=> {
            
            InputManager.Instance.SetKillTouch(false, "UIMoveCounter.DoCountUpAnimation Comp");
        });
    }

    public void DoCountDownAnimation()
    {

        Quaternion q = MoveRotRt.localRotation;
        Vector3 eular = q.eulerAngles;
        eular.z = 720;
        MoveRotRt.DOLocalRotate(eular, 0.7f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).OnComplete(() => {
            //ここになんかあると「CubeSetKillTouch(false)が先に呼ばれることがある」
        });;

        // Counts down from whatever the label shows, so the label must hold a plain integer for
        // int.Parse. The count ends at 0.
        int cnt = int.Parse(CounterLabel.text);
        DOTween.To(() => cnt, (x) => cnt = x, 0, 0.7f).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            CounterLabel.text = cnt.ToString();
        });



    }

    public void DoCountUpAnimationWithEnergyBar(int energy)
    {
        MoreMountains.Tools.Singleton<InputManager>.Instance.SetKillTouch(true, "UIMoveCounter.DoCountUpAnimationWithEnergyBar");


        // Starts from the shown value and adds energy to both the count and maxCount. For example,
        // a label of 3 with energy 10 tweens from 3 to 13, updating colour and size each step.
        int cnt = int.Parse(CounterLabel.text);

        int tmp = cnt + energy;

        maxCount += energy;

        DOTween.To(() => cnt, (x) => cnt = x, tmp, 0.8f).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            CounterLabel.text = cnt.ToString();

            SetLabelColorAndSize(cnt);
        });


        Quaternion q = MoveRotRt.localRotation;
        Vector3 eular = q.eulerAngles;
        // Adds 720 to the current angle, so the ring makes two extra turns from wherever
        // SetCountDown left it.
        eular.z += 720;
        MoveRotRt.DOLocalRotate(eular, 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).OnComplete(() => {
            
            MoreMountains.Tools.Singleton<InputManager>.Instance.SetKillTouch(false, "UIMoveCounter.DoCountUpAnimationWithEnergyBar comp");
        });

    }

    public void SetCountDown(int cnt)
    {
        this.CounterLabel.text = cnt.ToString();

        Quaternion q = MoveRotRt.localRotation;
        Vector3 eular = q.eulerAngles;
        // Each step turns the ring back 90 degrees over 0.18 s by the shortest path.
        eular.z -= 90;
        MoveRotRt.DOLocalRotate(eular, 0.18f, RotateMode.Fast).SetEase(Ease.OutSine);


        SetLabelColorAndSize(cnt);
    }


    void SetLabelColorAndSize(int cnt) {
        if (cnt <= 15)
        {

            // rate goes from 0 at a count of 0 to 1 at 15. A count of 5 gives rate 1/3, a font
            // size of (int)71.33 = 71, and a colour one third of the way from warning to default.
            // Lerp clamps, so negative counts show the full warning look.
            float rate = (float)cnt / 15;

            Color lerpColor = Color.Lerp(FillColors.WorningLabelColor, FillColors.DefaultLabelColor, rate);
            MoveRotImage.color = lerpColor;
            CounterLabel.color = lerpColor;

            CounterLabel.fontSize = (int)Mathf.Lerp(this.worningFontSize, this.defaultFontSize, rate);
            this.MoveRotImageRt.sizeDelta = Vector2.Lerp(worningMoveRotImageSize, defaultMoveRotImageSize, rate);
        }
        else {
            MoveRotImage.color = FillColors.DefaultLabelColor;
            CounterLabel.color = FillColors.DefaultLabelColor;

            CounterLabel.fontSize = this.defaultFontSize;
            this.MoveRotImageRt.sizeDelta = defaultMoveRotImageSize;

        }
    }
}
