/*
 * Edits a cleared stage id as two separate digits shown in two labels. SetClearedId stores the
 * given id and splits it into tens and ones. Each step button then moves one digit with wraparound
 * and writes the recombined number back to PlayerPrefsTool.ClearedId.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearedStageIdSteppers : MonoBehaviour {

	// 十の位
	private int keta10;

	// 一の位
	private int keta1;

	// 10の位のテキスト
	public Text Keta10Label;

	// 1の位のテキスト
	public Text Keta1Label;

	// start
	void Start () {
	}

	// ClearedIdを指定数で更新
	private void RenewClearedId(){
		// Tens 3 and ones 7 recombine to 37.
		PlayerPrefsTool.ClearedId = keta10 * 10 + keta1;
	}

	// ClearedIdを指定数で初期化
	public void SetClearedId(int targetId){
		PlayerPrefsTool.ClearedId = targetId;

		// ClearedIdから10の位を抽出
		keta10 = Mathf.FloorToInt(PlayerPrefsTool.ClearedId / 10f);
		Keta10Label.text = keta10.ToString();

		// ClearedIdから1の位を抽出
		keta1 = PlayerPrefsTool.ClearedId % 10;
		Keta1Label.text = keta1.ToString();
	}

	// 10の位を一つ増やす
	public void OnClickIncrease10(){
		keta10++;
		// Stepping past 9 wraps to 0, and the decrease buttons wrap 0 back to 9, so after any step
		// each digit is in 0 to 9.
		if(keta10 > 9){
			keta10 = 0;
		}
		Keta10Label.text = keta10.ToString();
		RenewClearedId();
	}

	// 10の位を一つ減らす
	public void OnClickDecrease10(){
		keta10--;
		if(keta10 < 0){
			keta10 = 9;
		}
		Keta10Label.text = keta10.ToString();
		RenewClearedId();
	}

	// 1の位を一つ増やす
	public void OnClickIncrease1(){
		keta1++;
		if(keta1 > 9){
			keta1 = 0;
		}
		Keta1Label.text = keta1.ToString();
		RenewClearedId();
	}

	// 1の位を一つ減らす
	public void OnClickDecrease1(){
		keta1--;
		if(keta1 < 0){
			keta1 = 9;
		}
		Keta1Label.text = keta1.ToString();
		RenewClearedId();
	}

}
