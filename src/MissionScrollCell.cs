/*
 * Shows one color code in decimal, as 4-digit binary and by the name FillColors gives for it,
 * together with a selected count that the plus and minus buttons keep between 0 and 6.
 * SetColorBinay should run first, because it is what sets limitMax to 6; until then the maximum is
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MissionScrollCell : MonoBehaviour {

    public int ColorBinary {
        get; protected set;
    }

    public int SelectedColorNum {
        get; protected set;
    }

    public Text ColorBinaryLabel;
    public Text CountLabel;

    int limitMax;
    

    public void SetColorBinay(int colBinary, int colNum) {
        ColorBinary = colBinary;

        string binaryValueInformation = Convert.ToString(ColorBinary, 2);
        // Pads to four digits, so 5 shows as 0101, while codes of 16 or more print at their full
        // unpadded length.
        while (binaryValueInformation.Length < 4) {
            // 無ければ上位桁で0を埋めるようにゼロ埋め
            binaryValueInformation = "0" + binaryValueInformation;
        }
        ColorBinaryLabel.text = ColorBinary + ", " + binaryValueInformation
            + ", " + FillColors.GetNameFromBinary(ColorBinary);

        limitMax = 6;
        SelectedColorNum = colNum;
        CountLabel.text = string.Format("{0}/{1}", SelectedColorNum, limitMax);
    }

    /// <summary>
    /// Takes the value as given, with no clamping to the range the buttons keep.
    /// </summary>
    public void SetSelectedColorNum(int selectedNum) {
        SelectedColorNum = selectedNum;
        CountLabel.text = string.Format("{0}/{1}", SelectedColorNum, limitMax);
    }

    #region button event
    public void OnClickPlusButton() {
        SelectedColorNum++;
        if(SelectedColorNum > limitMax) {
            SelectedColorNum = limitMax;
        }
        CountLabel.text = string.Format("{0}/{1}", SelectedColorNum, limitMax);
    }

    
    public void OnClickMinusButton() {
        SelectedColorNum--;
        if (SelectedColorNum < 0) {
            SelectedColorNum = 0;
        }
        CountLabel.text = string.Format("{0}/{1}", SelectedColorNum, limitMax);
    }

    #endregion
}
