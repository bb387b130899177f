/*
 * Draws the background grid as two sets of thin line objects along the x and z axes, each list
 * kept sorted by position. Start creates a holder object and builds the lines. The color methods
 * recolor them at once or with staggered tweens. DoTranslate moves the outermost line to the far
 * side for a one-cell step, so the number of lines never changes.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RulerManager : Singleton<RulerManager> {

	public DefinedColor ruleColor;

	public GameObject rulerPrefab;

	// 親となるゲームオブジェクト
	private GameObject rulerHolder;

	public List<GameObject> listRulerX;
	public List<GameObject> listRulerZ;

	/// <summary>
	/// Every ruler from both axes, used for reset and recoloring; it stays null until MakeLine
	/// runs.
	/// </summary>
	private List<Ruler> listAllRulers;

	// Use this for initialization
	private void Start() {

		// プレファブを格納する空オブジェクトを作成。
		// これは自由に定める
		rulerHolder = new GameObject();

		// 作成したプレファブの名前を定める
		rulerHolder.name = "RulerHolder";

		// 作成したプレファブは、そのスクリプトがアタッチされたオブジェクトの子とする
		rulerHolder.transform.parent = gameObject.transform;

		// MakeLine parents lines to rulerHolder, so it must follow the holder's creation.
		MakeLine();
	}

	/// <summary>
	/// Besides resetting each ruler, the lists are re-sorted by world position so that index 0
	/// again holds the lowest coordinate, which DoTranslate relies on.
	/// </summary>
	public void Reset() {

		// すべてのインスタンスを元に戻す
		foreach (Ruler r in listAllRulers) {
			r.Reset();
		}

		// orderByは昇順。昇順にしたいから
		listRulerZ = listRulerZ.OrderBy(o => o.transform.position.z).ToList();
		listRulerX = listRulerX.OrderBy(o => o.transform.position.x).ToList();
	}

	/// <summary>
	/// x,z軸両方の方眼ゲームオブジェクトを作成するメソッド
	/// </summary>
	public void MakeLine()
	{
		// Half the line count centers the grid on the origin; with 10 lines plusOffset is 5.
		float plusOffset = Const.NUM_RULERS * 0.5f;
		float prefabWidth = 0.5f;

		listAllRulers = new List<Ruler>();

		// Zライン
		listRulerZ = new List<GameObject>();

		Ruler ruler;
		// With 10 lines, z = 5.5 − num, so Z lines run from 5.5 down to −3.5 at x = −5, just above
		// y = 0.
		for (int num = 0; num < Const.NUM_RULERS; num++) {

			// ゲーム内位置の決定・適用
			Vector3 pos = new Vector3(-plusOffset, 0.001f, -num - prefabWidth + 1 + plusOffset);
			Quaternion quaternion = Quaternion.Euler(0, 90f, 0);
			GameObject instance = Instantiate(rulerPrefab, pos, quaternion);
			instance.name = "rulerZ＿" + num.ToString();
			// Thin in x and NUM_RULERS units long; the Z set is rotated 90 degrees about y to lie
			// across the z axis.
			Vector3 scale = new Vector3(0.02f, 1, Const.NUM_RULERS);
			instance.transform.localScale = scale;

			// Prefabを格納していたゲームオブジェクトの子であることを登録
			instance.transform.parent = rulerHolder.transform;

			// リストに追加する
			listRulerZ.Add(instance);

			ruler = instance.GetComponent<Ruler>();
			ruler.Init();
			listAllRulers.Add(ruler);
		}

		// Pass: Zラインを位置座標で並び替え。昇順。後で事情が出たときに使う
		listRulerZ = listRulerZ.OrderBy(o => o.transform.position.z).ToList();

		// Xライン
		listRulerX = new List<GameObject>();
		// With 10 lines, x = num − 5.5, giving −5.5 to 3.5 at z = −5.
		for (int num = 0; num < Const.NUM_RULERS; num++) {

			// ゲーム内の配置・適用
			Vector3 pos = new Vector3(num - prefabWidth - plusOffset, 0.001f, -plusOffset);
			Quaternion quaternion = Quaternion.Euler(0, 0, 0);
			GameObject go = Instantiate(rulerPrefab, pos, quaternion);
			go.name = "rulerX_" + num.ToString();
			Vector3 scale = new Vector3(0.02f, 1, Const.NUM_RULERS);
			go.transform.localScale = scale;

			// Rulersの子にして管理する
			go.transform.parent = rulerHolder.transform;

			// リストに追加。後で色を変えたりする時に使える
			listRulerX.Add(go);

			ruler = go.GetComponent<Ruler>();
			ruler.Init();
			listAllRulers.Add(ruler);
		}
	}

	/// <summary>
	/// インスペクタビューに画面外パネルのカラーが選択されたら、それに対応する色に変更する
	/// </summary>
	private void OnValidate() {

		// OnValidate can run in the editor before Start has built the rulers.
		if (listAllRulers == null) {
			return;
		}
		Color32 color = FillColors.GetColor32FromName(ruleColor);

		// すべての方眼インスタンスにこの色を
		foreach (Ruler r in listAllRulers) {
			r.SetColor(color);
		}
	}

	/// <summary>
	/// ステージセレクトの色にする
	/// </summary>
	public void DoColorStageSelect() {

		foreach(Ruler r in listAllRulers) {
			r.SetColor(FillColors.RulerStageSelectColor);
		}
	}

	/// <summary>
	/// ゲーム中の色に変える
	/// </summary>
	public void DoColorGame() {

		float delayRate = 0f;

		// Delays grow by 0.015 s per line, from the highest x downward.
		for (int i = listRulerX.Count - 1; i >= 0; i--) {
			GameObject go = listRulerX[i];
			Ruler ruler = go.GetComponent<Ruler>();
			ruler.SetColorTween(FillColors.RulerStageGameColor, 1f, delayRate);
			delayRate += 0.015f;
		}

		// Z lines are staggered from index 0, the lowest z, by 0.015 seconds each; with 10 lines
		// the last one starts after 0.135 seconds.
		for (int i = 0; i < listRulerZ.Count; i++) {
			GameObject go = listRulerZ[i];
			Ruler ruler = go.GetComponent<Ruler>();
			ruler.SetColorTween(FillColors.RulerStageGameColor, 1f, i * 0.015f);
		}
	}

	/// <summary>
	/// 上下左右に動かした時の方眼の表示を調整するメソッド
	/// </summary>
	/// <param name="vx">X軸に加えた値</param>
	/// <param name="vy">Y軸に加えた値</param>
	public void DoTranslate(int vx, int vy) {

		// 上下に動いたとき
		if (vx == 0) {
			// 上に動いたとき
			if (vy == 1) {
				// 末尾の値を取得
				GameObject lastGo = listRulerZ[Const.NUM_RULERS - 1];
				// 末尾の値をリストから削除
				listRulerZ.Remove(listRulerZ[Const.NUM_RULERS - 1]);
				// リストの先頭要素のlocalPositionのZ座標を取得
				float firstCenterPos = listRulerZ[0].transform.localPosition.z;
				// リストの先頭に格納
				listRulerZ.Insert(0, lastGo);
				// 値を加工し、適用。-=だとintからfloat?に変換できないというエラーがあった
				Vector3 pos = lastGo.transform.localPosition;
				// The highest Z line moves one unit below the lowest, for example from 5.5 to −4.5
				// when lines span −3.5 to 5.5, and every X line shifts −1 in z to match. Indexing
				// by NUM_RULERS − 1 relies on the list still holding exactly that many lines.
				pos.z = firstCenterPos - 1;
				lastGo.transform.localPosition = pos;

				foreach (GameObject go in listRulerX) {
					Vector3 pos2 = go.transform.localPosition;
					pos2.z--;
					go.transform.localPosition = pos2;
				}
			}
			// 下に動いたとき
			else if (vy == -1) {
				// 先頭の値を取得
				GameObject firstGo = listRulerZ[0];
				// 先頭の値をリストから削除
				listRulerZ.Remove(listRulerZ[0]);
				// リストの最終要素のlocalPositionのZ座標を取得
				float lastCenterPos = listRulerZ[listRulerZ.Count - 1].transform.localPosition.z;
				// リストの末尾に格納
				listRulerZ.Add(firstGo);
				// 値を加工し、適用。
				Vector3 pos = firstGo.transform.localPosition;
				// Mirror of the upward step: the lowest line moves one unit above the highest, and
				// the X lines shift +1 in z.
				pos.z = lastCenterPos + 1;
				firstGo.transform.localPosition = pos;

				foreach (GameObject go in listRulerX) {
					Vector3 pos2 = go.transform.localPosition;
					pos2.z++;
					go.transform.localPosition = pos2;
				}
			}
		}

		// 左右の場合

		if (vy == 0) {
			// This runs only when vy is 0, and the up-down branch needs vx to be 0, so a step with
			// both parts non-zero changes nothing. Here the leftmost X line jumps one unit past
			// the rightmost.
			if (vx == 1) {
				// 先頭の値を取得
				GameObject firstGo = listRulerX[0];
				// 先頭の値をリストから削除
				listRulerX.Remove(listRulerX[0]);
				// リストの最終要素のlocalPositionのX座標を取得
				float lastCenterPos = listRulerX[listRulerX.Count - 1].transform.localPosition.x;
				// リストの末尾に格納
				listRulerX.Add(firstGo);
				// 値を加工し、適用。
				Vector3 pos = firstGo.transform.localPosition;
				// The Z lines then follow by +1 in x.
				pos.x = lastCenterPos + 1;
				firstGo.transform.localPosition = pos;

				foreach (GameObject go in listRulerZ) {
					Vector3 pos2 = go.transform.localPosition;
					pos2.x++;
					go.transform.localPosition = pos2;
				}
			}
			else if (vx == -1) {
				// 末尾の値を取得
				GameObject lastGo = listRulerX[Const.NUM_RULERS - 1];
				// 末尾の値をリストから削除
				listRulerX.Remove(listRulerX[Const.NUM_RULERS - 1]);
				// リストの先頭要素のlocalPositionのX座標を取得
				float firstCenterPos = listRulerX[0].transform.localPosition.x;
				// リストの先頭に格納
				listRulerX.Insert(0, lastGo);
				// 値を加工し、適用。-=だとintからfloat?に変換できないというエラーがあった
				Vector3 pos = lastGo.transform.localPosition;
				// The rightmost X line jumps one unit before the leftmost, and the Z lines shift
				// −1 in x.
				pos.x = firstCenterPos - 1;
				lastGo.transform.localPosition = pos;

				foreach (GameObject go in listRulerZ) {
					Vector3 pos2 = go.transform.localPosition;
					pos2.x--;
					go.transform.localPosition = pos2;
				}
			}
		}
	}
}
