/*
 * Debug buttons that round-trip a three-dimensional int array through ES2 storage under the
 * TEST_LIST key. Save writes a 50x2x4 array with a few cells set, and load reads it back and logs
 * two cells and its sizes.
 */
using UnityEngine;

public class TestScene : MonoBehaviour {

	public static readonly string TEST_LIST					= "test_list";
	private const string JsonTemplate = "{ \"field\":null, \"missions\":null }";


	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickLoadJsonButton() {

		if (ES2.Exists( TEST_LIST ) ) {
			Debug.Log ("リストあるよ");
			int[,,] stageList = ES2.Load3DArray<int>(TEST_LIST);
			// Assumes the stored array's first size is above 10, as the save button makes it.
			// After a save this logs 80, then 30, then the sizes 50, 2 and 4.
			Debug.Log("loadList = " + stageList[10,0,3]);
			Debug.Log("loadList = " + stageList[0,0,3]);
			Debug.Log("GetLength 0 = " + stageList.GetLength(0));
			Debug.Log("GetLength 1 = " + stageList.GetLength(1));
			Debug.Log("GetLength 2 = " + stageList.GetLength(2));
		} else {
			Debug.Log ("リストないよ");
		}
	}
	
	public void OnClickSaveJsonButton() {

		int[,,] stageList = new int[50,2,4];
		
		stageList [0, 0, 0] = 10;
		stageList [0, 0, 1] = 15;
		stageList [0, 0, 2] = 20;
		stageList [0, 0, 3] = 30;
		stageList [10, 0, 3] = 80;
		ES2.Save<int>(stageList, TEST_LIST);
	}

	public void OnClickTestButton() {
		Debug.Log ("OnClickTestButton test");	
	}
}
