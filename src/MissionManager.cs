/*
 * Tracks stage goals as a map from color index to the number of filled surfaces needed.
 * SetStageMission must run first to store the map and set PLAYING. Each CheckFillCount call then
 * recounts the given surfaces, reports the counts to the GUI, and may move the shared state to
 * GAMEOVER_STACK or CLEAR.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public static class MissionManager {

	private static MissionStates _state;

	// ステージごとの目標数
	private static Dictionary<int, int> dicStageMission;

	/// <summary>
	/// 画面にプレゼンテーションを統合し、ステージを開始したときに実行させるメッソド
	/// </summary>
	/// <param name="dic">ステージごとの辞書</param>
	public static void SetStageMission(Dictionary<int, int> dic)
	{
		dicStageMission = dic;	

		_state = MissionStates.PLAYING;
	}
	/// <summary>
	/// 埋まる(を取る)度に床の総数を調べているメッソド
	/// </summary>
	/// <param name="listSurfaces">キューブが通った床の情報のインスタンスリスト</param>
	/// <returns></returns>
	public static MissionStates CheckFillCount(List<CubeSurface> listSurfaces) {

		// 今どれくらい色を取具合を調べる
		Dictionary<int, int> currentCol = new Dictionary<int, int>();

		// Every goal color starts at 0, so later lookups by goal key never miss.
		List<int> keys = new List<int>(dicStageMission.Keys);
		foreach (int key in keys) {
			currentCol.Add(key, 0);
		}
	
		foreach (CubeSurface s in listSurfaces) {
			int colorBinary = s.colorBinary;
			// Colorless surfaces are skipped; colors outside the goals are still counted and sent
			// to the GUI.
			if(colorBinary == 0) {
				continue;
			}
				
			if (currentCol.ContainsKey(colorBinary)) {
				int n = currentCol[colorBinary];
				n++;
				currentCol[colorBinary] = n;
			}
			else {
				currentCol.Add(colorBinary, 1);
			}
		}
	
		// FillCountをチェックする前に、
		// 各stickyが埋まって目標数が普通の床totalcountを上回ってしまい
		// 論理上取れないパターンで詰んでしまうケースがないかチェクする必要がある
		foreach(int key in dicStageMission.Keys)
		{
		    int colorBinary = key;
		    Debug.LogFormat("<color=yellow>CheckFillCount colorBinary = {0}</color>",colorBinary);
		    Debug.Log("StageCellManager.IsThisFloorSticky (colorBinary) = " + StageCellManager.IsThisFloorSticky(colorBinary));
		    // ステージ上の粘着床が指定colorBinaryに該当するか
		    if (StageCellManager.IsThisFloorSticky(colorBinary)) {
		        // そもそもの床のトータル枚数
		        int targetAmount = dicStageMission[colorBinary];
		        // 今までに取得した床の枚数
		        int currentAmount = currentCol[colorBinary];
		        // ステージ上のこの色の床の枚数
		        int floorAmount = StageCellManager.GetFloorNumFromColor(colorBinary);
		        Debug.Log(colorBinary + " | 対象色の床の目標総数 = " + targetAmount);
		        Debug.Log(colorBinary + " | 今までに取得した色の数 = " + currentAmount);
		        Debug.Log(colorBinary + " | ステージ上の残りの床数 = " + floorAmount);
		        // A sticky goal is out of reach when its target exceeds filled plus remaining:
		        // target 5, filled 2 and 2 floors left gives 5 − 4 = 1, so the stage is stuck.
		        if (targetAmount - (floorAmount + currentAmount) > 0) {
		            Debug.Log("詰んだ模様");
		            _state = MissionStates.GAMEOVER_STACK;
		        }
		    }
		}
	
		// 現状を報告
		MoreMountains.Tools.Singleton<GUIManager>.Instance.SetCurrentColors(currentCol);
	
		// 目標とする色の最新を取る進捗を調べる
		int numAchived = 0;
		foreach (int key in dicStageMission.Keys) {
			// Only an exact match counts; a color filled beyond its target is not achieved.
			if (currentCol[key] == dicStageMission[key]) {
				numAchived++;
			}
		}
		// CLEAR is checked last, so it overrides a stuck result from the same call; otherwise the
		// state left by earlier calls is returned.
		if (numAchived == dicStageMission.Count) {
			_state = MissionStates.CLEAR;
		}

		return _state;
	}
}
