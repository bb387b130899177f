/*
 * Keeps per-stage progress in memory as parallel lists indexed by stage id and writes changes
 * through PrefsDataManager. InitCellData must run first: it loads the saved lists, pads each to
 * Const.NUM_STAGES and saves them back. OnGameClear and OnGameOver then use the stage chosen in
 * DataManager, update state bits, scores and counters, and save. The bonus and video flags are
 * OR-ed into the same state integers, and OnGameClear keeps them when it rebuilds the states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

public static class StageDataManager {

	public static List<int> listStageState; // ステージ毎に セーブが必要な状態
	public static List<int> listStageScore; // ステージスコア：要セーブ
	public static List<int> listStageNumClear; // クリア回数：要セーブ
	public static List<int> listStageNumGameOver; // ゲームオーバー回数：要セーブ
	public static List<List<List<int>>> listStageFailure; // 何手目でミスしたか

	/// <summary>
	/// Number of stages with the CLEARED bit, minus one; for example, 3 cleared stages give 2, and
	/// none gives -1.
	/// </summary>
	private static int cleardStageId = -1;
	public static int GetClearedStageId() {
		return cleardStageId;
	}

	/// <summary>
	/// Out-of-range ids read as 0 rather than throwing; the list must already be loaded by
	/// InitCellData.
	/// </summary>
	public static int GetStageStateCell(int index) {
		if (index >= 0 && index < listStageState.Count) {
			return listStageState[index];
		} else {
			return 0;
		}
	}

	public static int GetStageScoreCell(int index) {
		if (index >= 0 && index < listStageScore.Count) {
			return listStageScore[index];
		} else {
			return 0;
		}
	}

	public static int GetStageNumClearCell(int index) {
		if (index >= 0 && index < listStageNumClear.Count) {
			return listStageNumClear[index];
		} else {
			return 0;
		}
	}

	public static int GetStageNumGameOverCell(int index) {
		if (index >= 0 && index < listStageNumGameOver.Count) {
			return listStageNumGameOver[index];
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Returns the stored inner list itself, so edits to it change this data; an out-of-range id
	/// gives null.
	/// </summary>
	public static List<List<int>> GetListStageFailure(int index) {
		if (index >= 0 && index < listStageFailure.Count) {
			return listStageFailure[index];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Only the in-memory lists are cleared and nothing is saved; indexing by stage id then throws
	/// until InitCellData reloads.
	/// </summary>
	public static void DeleteAllData() {
		listStageState.Clear();
		listStageScore.Clear();
		listStageNumClear.Clear();
		listStageNumGameOver.Clear();
		listStageFailure.Clear();
	}

	/// <summary>
	/// An entry is treated as the same miss when its first two values match, so a matching older
	/// entry is removed before the new one is appended. The whole three-dimensional array is then
	/// rebuilt and saved.
	/// </summary>
	public static void SaveListStageFailure(int stageId, List<int> listFailureData) {

		for (int i = 0; i < listStageFailure[stageId].Count; i++) {
			if (listStageFailure[stageId][i][0] == listFailureData[0] && listStageFailure[stageId][i][1] == listFailureData[1]) {
				listStageFailure[stageId].RemoveAt(i);
			}
		}
		// With 100 entries the oldest is dropped, so after the Add there are still 100, matching
		// the 100 slots per stage in the saved array.
		if (listStageFailure[stageId].Count > 99) {
			listStageFailure[stageId].RemoveAt(0); //リストの古い方から削除する
		}

		listStageFailure[stageId].Add(listFailureData);

		// 再保存
		int[,,] arrayNew = new int[Const.NUM_STAGES, 100, 4];
		for (int j = 0; j < arrayNew.GetLength(0); j++) {
			for (int k = 0; k < arrayNew.GetLength(1); k++) {
				arrayNew[j, k, 0] = -1; // 初期化
			}
		}

		for (int i = 0; i < listStageFailure.Count; i++) {
			for (int k = 0; k < listStageFailure[i].Count; k++) {
				for (int l = 0; l < listStageFailure[i][k].Count; l++) {
					arrayNew[i, k, l] = listStageFailure[i][k][l];
				}
			}
		}

		PrefsDataManager.SaveArrayStageFailure(arrayNew);
	}

	public static void InitCellData() {
		listStageState = PrefsDataManager.GetListStageState();
		listStageScore = PrefsDataManager.GetListStageScore();
		listStageNumClear = PrefsDataManager.GetListStageNumClear();
		listStageNumGameOver = PrefsDataManager.GetListStageNumGameOver();

		int[,,] arrayFailure = PrefsDataManager.GetArrayStageFailure();
		
		listStageFailure = new List<List<List<int>>>();

		// Padding first lets the loop below index any stage id up to NUM_STAGES - 1.
		while (listStageFailure.Count < Const.NUM_STAGES) { // Const.NUM_STAGES の要素数にする
			listStageFailure.Add(new List<List<int>>()); // リストに要素を追加
		}

		for (int i = 0; i < arrayFailure.GetLength(0); i++) {
			for (int k = 0; k < arrayFailure.GetLength(1); k++) {

				if (arrayFailure[i, k, 0] != -1) { // arrayDataに登録されている要素のみ処理する

					List<int> listInner = new List<int>();
					for (int l = 0; l < arrayFailure.GetLength(2); l++) {
						listInner.Add(arrayFailure[i, k, l]);
					}
					listStageFailure[i].Add(listInner);
				}
			}
		}


		cleardStageId = -1;

		// listStageState がどの要素数も、 Const.NUM_STAGES の要素数にする
		while (listStageState.Count < Const.NUM_STAGES) {
			// Only the very first padded stage becomes PLAYABLE; for example, an empty saved list
			// with NUM_STAGES 3 becomes PLAYABLE, LOCKED, LOCKED.
			int state = 0;
			if (listStageState.Count == 0) {
				// 初めて追加されるものは、自動的に解禁
				state |= BitFlags.BIT_STAGE_STATE_PLAYABLE;
			} else {
				// 追加時は基本ロック
				state |= BitFlags.BIT_STAGE_STATE_LOCKED;
			}
			listStageState.Add(state);// リストに要素を追加
		}

		// listStageScore がどの要素数も、 Const.NUM_STAGES の要素数にする
		while (listStageScore.Count < Const.NUM_STAGES) {
			// 追加時の初期設定
			listStageScore.Add(0);// リストに要素を追加

		}
		// listStageNumClear がどの要素数も、 Const.NUM_STAGES の要素数にする
		while (listStageNumClear.Count < Const.NUM_STAGES) {
			// 追加時の初期設定
			listStageNumClear.Add(0);// リストに要素を追加

		}

		// listStageNumGameOver がどの要素数も、 Const.NUM_STAGES の要素数にする
		while (listStageNumGameOver.Count < Const.NUM_STAGES) {
			// 追加時の初期設定
			listStageNumGameOver.Add(0);// リストに要素を追加

		}

		// The padded lists are saved back so the stored data has the full length too.
		PrefsDataManager.SaveStageAllData(
			listStageState,
			listStageScore,
			listStageNumClear
			);

		PrefsDataManager.SaveStageNumGameOver(listStageNumGameOver);


		// Counted over all stages, not the highest index, so gaps in cleared stages still add to
		// the count.
		foreach(var state in listStageState) {
			if ((state & BitFlags.BIT_STAGE_STATE_CLEARED) != 0) {
				cleardStageId++;
			}
		}
		Debug.Log("StageDataManager.InitCellData cleardStageId = " + cleardStageId);
	}

	public static int CurrentStageScore; // GameClear時の今回のスコア
	public static bool IsNeedIndicatorAnimation; // 次のステージのパーツ追加対象か
	public static bool IsClearLockedStage; // ロックされていたステージをクリアするかどうか
	public static bool IsRenewHighScore; // ハイスコア更新したかどうか

	public static void OnGameClear(int score) {

		CurrentStageScore = score;

		// いま挑戦したステージ番号
		int selectedStageId = DataManager.Instance.GetSelectedStageId();

		// これからの処理によって以下の３つにマークする
		// クリア済み              STAGE_STATE_CLEARED
		// 挑戦可能                STAGE_STATE_PLAYABLE
		// ロック中                STAGE_STATE_LOCKED

		int currState = listStageState[selectedStageId];

		// すでにクリア済みのステージなら、ステージの状態は変更しない
		if ((currState & BitFlags.BIT_STAGE_STATE_CLEARED) == 0) {
			// 初クリア
			// ステージの状態を初期化する
			// この中でクリアとプレイ可能の択一制にする
			// クリアとプレイ可能の状態が包含するのは絶対に防がなければならない
			IsClearLockedStage = true;
			// On a first clear every stage is rebuilt, keeping only the bonus and video bits. For
			// example, with stage 2 chosen and 5 stages, stages 0-2 become CLEARED and PLAYABLE,
			// stage 3 PLAYABLE and stage 4 LOCKED; earlier stages become CLEARED even if they were
			// never cleared.
			for (int stageId = 0; stageId < Const.NUM_STAGES; stageId++) {

				// これまでの状態を上書きしないように、
				// 状態を仮バッファ
				int preventStateId = listStageState[stageId];
				int newState = 0;
				if ((preventStateId & BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS) != 0) {
					newState |= BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS;
				}
				if ((preventStateId & BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS) != 0) {
					newState |= BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS;
				}
				if ((preventStateId & BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS) != 0) {
					newState |= BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS;
				}


				if (stageId <= selectedStageId) { // それっぽい記載だが、プレイ済みのものをクリアにするとき用と、次のステージをプレイ可能にする時用
	 				newState |= BitFlags.BIT_STAGE_STATE_CLEARED;
				}

				if (stageId <= selectedStageId + 1) {
					// もしかすると、他のステージがすでにプレイ可能になっている
					// ケースがあるのかもしれない。その措置
					newState |= BitFlags.BIT_STAGE_STATE_PLAYABLE;
				} else {
					// もしかすると、他のステージがすでにロックされている
					// ケースがあるのかもしれない。その措置
					newState |= BitFlags.BIT_STAGE_STATE_LOCKED;
				}

				listStageState[stageId] = newState;
			}
		}


		// The comparison is strict, so a score equal to the best does not count as a new high
		// score.
		int highScore = listStageScore[selectedStageId];
		IsRenewHighScore = false;
		if (highScore < score) {
			// スコア更新時は保存する
			listStageScore[selectedStageId] = score;
			IsRenewHighScore = true;
		}

		int nClear = listStageNumClear[selectedStageId];
		nClear++; // クリア回数を + 1 する
		listStageNumClear[selectedStageId] = nClear;



		// 再度確認
		cleardStageId = -1;
		// Recounted after the state change so GetClearedStageId reflects this clear.
		foreach (var state in listStageState) {
			if ((state & BitFlags.BIT_STAGE_STATE_CLEARED) != 0) {
				cleardStageId++;
			}
		}

		Debug.Log("StageDataManager.OnGameClear cleardStageId = " + cleardStageId);

		// どっちにしろ保存する
		PrefsDataManager.SaveStageAllData(
			listStageState,
			listStageScore,
			listStageNumClear);

		// クリア情報に合わせて、パスが流れるアニメーションの再生状況を整形し直す
		PathDataHelper.RenewPathState();
	}

	/// <summary>
	/// Only the game-over counts are saved here; other lists are left unchanged.
	/// </summary>
	public static void OnGameOver() {
		int stageId = DataManager.Instance.GetSelectedStageId();
		int numGameOver = listStageNumGameOver[stageId];
		numGameOver++; // ゲームオーバー回数を + 1 する
		listStageNumGameOver[stageId] = numGameOver;
		// 保存
		PrefsDataManager.SaveStageNumGameOver(listStageNumGameOver);
	}

	public static int GetTotalNumGameOver() {
		int totalNumGameOver = 0;
		foreach (var oneGameOver in listStageNumGameOver) {
			totalNumGameOver += oneGameOver;
		}
		return totalNumGameOver;
	}

	/// <summary>
	/// The bit is OR-ed in, so calling this again changes nothing; only the state list is saved.
	/// </summary>
	public static void SaveGot2StarBonusFlag() {
		int selectedStageId = DataManager.Instance.GetSelectedStageId();
		int state = listStageState[selectedStageId];
		state |= BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS; // 2Star Bonus Got フラグを立てる
		listStageState[selectedStageId] = state;
		// 保存
		PrefsDataManager.SaveStageState(listStageState);
	}

	public static void SaveGot3StarBonusFlag() {
		int selectedStageId = DataManager.Instance.GetSelectedStageId();
		int state = listStageState[selectedStageId];
		state |= BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS; // 3Star Bonus Got フラグを立てる
		listStageState[selectedStageId] = state;
		// 保存
		PrefsDataManager.SaveStageState(listStageState);
	}

	/// <summary>
	/// Unlike the Get*Cell methods there is no bounds check, so an out-of-range id throws.
	/// </summary>
	public static bool CheckAlreadyGot2StarBonus(int targetStageId) {
		int state = listStageState[targetStageId];
		if ((state & BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS) != 0) {
			// 2Star Bonus をすでに取得済み
			return true;
		} else {
			return false;
		}
	}

	public static bool CheckAlreadyGot3StarBonus(int targetStageId) {
		int state = listStageState[targetStageId];
		if ((state & BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS) != 0) {
			// 3Star Bonus をすでに取得済み
			return true;
		} else {
			return false;
		}
	}

	public static void SaveVideoAdsFlag() {
		int selectedStageId = DataManager.Instance.GetSelectedStageId();
		int state = listStageState[selectedStageId];
		state |= BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS; // VideoAds Got フラグを立てる
		listStageState[selectedStageId] = state;
		// 保存
		PrefsDataManager.SaveStageState(listStageState);
	}

	public static bool CheckAlreadyGotVideoAds(int targetStageId) {
		int state = listStageState[targetStageId];
		if ((state & BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS) != 0) {
			// VideoAds をすでに取得済み
			return true;
		} else {
			return false;
		}
	}


	/// <summary>
	/// Logs the chosen stage's score, counters and flag bits, plus the total game-over count.
	/// </summary>
	public static void DevDump() {
		int selectedStageId = DataManager.Instance.GetSelectedStageId();

		int sid = listStageState[selectedStageId];

		bool got2StarsBonus = false;
		if ((sid & BitFlags.BIT_STAGE_STATE_GOT_2STAR_BONUS) != 0) {
			got2StarsBonus = true;
		}
		bool got3StarsBonus = false;
		if ((sid & BitFlags.BIT_STAGE_STATE_GOT_3STAR_BONUS) != 0) {
			got3StarsBonus = true;
		}
		bool gotVideoAds = false;
		if ((sid & BitFlags.BIT_STAGE_STATE_GOT_VIDEOADS) != 0) {
			gotVideoAds = true;
		}


		Debug.LogFormat("<color=yellow># StageDataManager DevDump ---------------------------------> StageId is {0} | Score is {1} | クリア回数 is {2} | ゲームオーバー回数 is {3} | 2Star BonusGet 取得フラグ is {4} | 3Star BonusGet 取得フラグ is {5} | VideoAds 取得フラグ is {6} </color>",
		                selectedStageId,
		                GetStageScoreCell(selectedStageId),
		                GetStageNumClearCell(selectedStageId),
		                GetStageNumGameOverCell(selectedStageId),
		                got2StarsBonus,
		                got3StarsBonus,
		                gotVideoAds);

		Debug.LogFormat("<color=yellow>GetTotalNumGameOver = {0}</color>" , GetTotalNumGameOver());

		
	}

}
