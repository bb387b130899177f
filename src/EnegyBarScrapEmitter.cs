/*
 * Sprays pooled scrap sprites while emitting: StartEmit makes a fresh list and turns emitting on,
 * Update fires a volley every tenth frame, and ReadyForUnloadScene returns every listed scrap to
 * EnegyBarScrapObject.Pool and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EnegyBarScrapEmitter : MonoBehaviour {

	private List<EnegyBarScrapObject> listScrapObject;
	public GameObject ScrapPrefab;
	public GameObject Parent;

	private int emitCount;
	private bool isEmitting;

	private void Update(){
		if (isEmitting) {
			// The count goes up before the test, so the first volley comes on the tenth Update
			// after StartEmit, then on frames 20, 30 and so on.
			emitCount++;
			if (emitCount % 10 == 0) {
				Shot ();
			}
		}
	}

	public void StartEmit(){
		listScrapObject = new List<EnegyBarScrapObject>();
		emitCount = 0;
		isEmitting = true;
	}
	public void EndEmit(){
		isEmitting = false;
	}

	private void Shot()
	{
		for (int i = 0; i < 5; i++) {
			// Nothing removes entries until ReadyForUnloadScene or the next StartEmit, so the list
			// peaks at 31: the seventh volley adds one scrap to the 30 already there, then
			// returns.
			if (listScrapObject.Count > 30) {
				return;
			}
			EnegyBarScrapObject scrapObj = EnegyBarScrapObject.Pool.GetObject ();
			GameObject go = scrapObj.gameObject;
			go.transform.SetParent (Parent.transform);
			float ran = Random.Range (0.01f, 0.6f);
			Vector3 scale = new Vector3 (ran, ran, ran);
			go.transform.localScale = scale;
			Vector3 pos = this.gameObject.transform.localPosition;
			// For i = 0 to 4 this gives offsets of -40, -20, 0, 20 and 40, so each volley starts
			// as a vertical column.
			pos.y += i * 20 - 40;
			pos.z = -10;
			go.transform.localPosition = pos;

			go.transform.localRotation = Quaternion.Euler (0.0f, 0.0f, Random.Range (-180.0f, 180.0f));
			// 出現
			float direction = 210.0f - (i * Random.Range(12.0f, 15.0f));
			scrapObj.Shot (direction);
			listScrapObject.Add (scrapObj);

		}
	}
	public void ReadyForUnloadScene(){
		if (listScrapObject != null) {
			foreach (EnegyBarScrapObject obj in listScrapObject) {
				obj.ReadyForUnloadScene ();
			}
			listScrapObject.Clear ();
		}
	}
}
