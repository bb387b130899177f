/*
 * Holds a number from 0 to 999 as three separate decimal digits. Each digit is shown in its own
 * Text label and stepped by its own pair of button handlers. SetLimit splits a value into the
 * digits, and every later change rebuilds Limit from the digits through RenewLimit, so Limit
 * matches what the labels show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LimitStepper : MonoBehaviour {

    // personallya
    private int keta100 = 0;
    private int keta10 = 0;
    private int keta1 = 0;

    // outside ref
    public Text Keta100Label;
    public Text Keta10Label;
    public Text Keta1Label;
    public int Limit {
        get; protected set;
    }

    public void SetLimit(int lim){
        // Only the lowest three digits survive. For example, 1234 gives keta1 4, keta10 3 and
        // keta100 2, and RenewLimit then resets Limit to 234.
        Limit = lim;
        {
            int limit = Limit;
            keta1 = limit % 10;
            limit = limit / 10;
            keta10 = limit % 10;
            limit = limit / 10;
            keta100 = limit % 10;
            limit = limit / 10;
        }
        Keta100Label.text = keta100.ToString();
        Keta10Label.text = keta10.ToString();
        Keta1Label.text = keta1.ToString();
        RenewLimit();
    }


    #region button event
    void RenewLimit() {
        Limit = keta100 * 100 + keta10 * 10 + keta1;
    }

    /// <summary>
    /// Each digit wraps on its own without carrying into the next, so pressing increase on the ones
    /// digit of 199 gives 190, not 200.
    /// </summary>
    public void OnClickIncrease100() {
        keta100++;
        if (keta100 > 9) {
            keta100 = 0;
        }
        Keta100Label.text = keta100.ToString();
        RenewLimit();
    }

    public void OnClickDecrease100() {
        keta100--;
        if (keta100 < 0) {
            keta100 = 9;
        }
        Keta100Label.text = keta100.ToString();
        RenewLimit();

    }

    public void OnClickIncrease10() {
        keta10++;
        if (keta10 > 9) {
            keta10 = 0;
        }
        Keta10Label.text = keta10.ToString();
        RenewLimit();
    }

    public void OnClickDecrease10() {
        keta10--;
        if (keta10 < 0) {
            keta10 = 9;
        }
        Keta10Label.text = keta10.ToString();
        RenewLimit();
    }

    public void OnClickIncrease1() {
        keta1++;
        if (keta1 > 9) {
            keta1 = 0;
        }
        Keta1Label.text = keta1.ToString();
        RenewLimit();
    }

    public void OnClickDecrease1() {
        keta1--;
        if (keta1 < 0) {
            keta1 = 9;
        }
        Keta1Label.text = keta1.ToString();
        RenewLimit();
    }


    #endregion
}
