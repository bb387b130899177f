/*
 * Displays one stage-select button whose packed int value is shown as a number and decoded into a
 * sprite and a tint, and passes pointer down, up and enter events straight to the
 * StageSelectDesignTool along with the button itself. Bits 12 to 15 carry an order number that
 * picks the start, goal or path sprite, and bits 16 to 23 carry a stage id written by SetStageId,
 * which then redraws through SetBinary.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageSelectButton : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler {
    // actor
    public Text BinaryLabel;
    public Text PathIdLabel;
    public Image StageSelectImage;
    public int myIndexX;
    public int myIndexY;
    public int myBinary;
    public StageSelectDesignTool Tool;

    public Sprite path0;
    public Sprite path1;
    public Sprite path2;
    public Sprite path3;
    public Sprite path4;
    public Sprite path5;
    public Sprite goal0;
    public Sprite goal1;
    public Sprite goal2;
    public Sprite goal3;
    public Sprite start0;
    public Sprite start1;
    public Sprite start2;
    public Sprite start3;
    public Sprite spWhite;

    public void ClearPathId() {
        PathIdLabel.text = string.Empty;
    }
    public void SetPathId(int pId) {
        PathIdLabel.text = pId.ToString();
    }

    public void SetStageId(int sId) {

        // Shifts the id into bits 16 to 23, so sId 3 becomes 0x30000, or 196608. The mask below
        // clears the old id there first, so the OR does not merge two ids.
        int stageIdWithPosition = sId << 16;   // 14ビットの0部分まで示すビットフラグ
        Debug.Log("ここが stageId is " + stageIdWithPosition);
        myBinary = myBinary & (~0x00FF0000);
        myBinary = myBinary | (stageIdWithPosition);

        Debug.Log("before = " + myBinary);

        SetBinary(myBinary);

        Debug.Log("after = " + myBinary);
    }

    public void SetBinary(int binary) {
        myBinary = binary;

        BinaryLabel.text = myBinary.ToString();

        // スタートフラグ
        if ((myBinary & BitFlags.BIT_TOOL_STAGESELECT_START) != 0) {
            // Bits 12 to 15 give the order number, so 0x2000 masks to 0x2000 and shifts to 2,
            // choosing start1. Numbers outside 1 to 4 leave the sprite as it was.
            int tempInt = myBinary & 0xF000;
            int tempId = tempInt >> 12;
            if (tempId == 1) {
                StageSelectImage.sprite = start0;
            } else if (tempId == 2) {
                StageSelectImage.sprite = start1;
            } else if (tempId == 3) {
                StageSelectImage.sprite = start2;
            }
            if (tempId == 4) {
                StageSelectImage.sprite = start3;
            }
        }

        // ゴールフラグ
        if ((myBinary & BitFlags.BIT_TOOL_STAGESELECT_GOAL) != 0) {
            // The goal check runs after the start check, so a value with both flags shows the goal
            // sprite when its order number is 1 to 4.
            int tempInt = myBinary & 0xF000;
            int tempId = tempInt >> 12;
            if (tempId == 1) {
                StageSelectImage.sprite = goal0;
            } else if (tempId == 2) {
                StageSelectImage.sprite = goal1;
            } else if (tempId == 3) {
                StageSelectImage.sprite = goal2;
            }
            if (tempId == 4) {
                StageSelectImage.sprite = goal3;
            }
        }

        // ステージフラグ
        if ((myBinary & BitFlags.BIT_TOOL_STAGESELECT_STAGE) != 0) {

            // 通過順位を指定する
            int tempInt = myBinary & 0xF000;
            // The stage check runs last and accepts order numbers 1 to 6, so with that flag set
            // its sprite replaces any start or goal choice.
            int tempId = tempInt >> 12;

            if (tempId == 1) {
                StageSelectImage.sprite = path0;
            } else if (tempId == 2) {
                StageSelectImage.sprite = path1;
            } else if (tempId == 3) {
                StageSelectImage.sprite = path2;
            } else if (tempId == 4) {
                StageSelectImage.sprite = path3;
            } else if (tempId == 5) {
                StageSelectImage.sprite = path4;
            } else if (tempId == 6) {
                StageSelectImage.sprite = path5;
            }

        }

        // Only an exact match resets to white, so a value with none of the three flags and some
        // other bits keeps the previous sprite.
        if (myBinary == BitFlags.BIT_PATH_STATE_NONE) {
            // 背景画像にもどす
            StageSelectImage.sprite = spWhite;
        }

        // モノリスフラグ false では白背景
        if ((myBinary & BitFlags.BIT_TOOL_STAGESELECT_MONOLITH) != 0) {
            // The tint follows the monolith flag alone, whichever sprite was chosen.
            StageSelectImage.color = new Color32(0xff, 0x7e, 0x6b, 0x9b);
        } else {
            StageSelectImage.color = new Color32(0xf4, 0xf4, 0xf4, 0x9b);
        }

    }

    public void OnPointerDown(PointerEventData eventData) {
        Tool.OnStageSelectPointerDown(this);
    }
    public void OnPointerUp(PointerEventData eventData) {
        Tool.OnStageSelectPointerUp(this);
    }
    public void OnPointerEnter(PointerEventData eventData) {
        Tool.OnStageSelectPointerEnter(this);
    }
}
