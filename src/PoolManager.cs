/*
 * Keeps a list of instances of one prefab loaded from Resources/Prefabs. The constructor creates
 * num inactive instances up front. GetObject hands out an inactive one, or creates another, and
 * activates it. An object only counts as free again once it is inactive, because SetObject only
 * reparents it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager<Type> where Type : PoolObject {

	// インスタンスをストックするリスト
	private List<Type> _pool;

	// ストックするインスタンスの数
	private int numInstance;

	// ストックするPrefabの情報を保持するゲームオブジェクト
	private GameObject prefab;

	// 親となるゲームオブジェクト（Prefabを格納するゲームオブジェクト）
	private Transform parentTransform;

	public PoolManager(string prefabName, int num, Transform pTransform) {

		// ストックするインスタンスの数を保持
		numInstance = num;

		// ポリシーに従って、親のゲームオブジェクトを指定
		parentTransform = pTransform;

		// プレハブを読み込む
		prefab = Resources.Load("Prefabs/" + prefabName) as GameObject;

		// もしプレハブが見つからなかったら、ログを出す
		if (prefab == null) {
			Debug.LogError("Not found prefab. name is " + prefabName);
		}

		// インスタンスを格納するリストを作成
		_pool = new List<Type>();

		// 指定された数のインスタンスを生成して、リストに追加
		if (numInstance > 0) {
			for (int i = 0; i < numInstance; i++) {

				// Preloaded instances are kept across scene loads, parented with their local
				// transform kept, and deactivated so that GetObject sees them as free.
				GameObject newObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);

				// シーンをまたいでも破棄しない
				GameObject.DontDestroyOnLoad(newObject);

				// 親のゲームオブジェクトがあるなら、親に格納する
				if (parentTransform != null) {
					newObject.transform.SetParent(parentTransform, false);
				}

				// 邪魔になる可能性があるので非表示にする
				newObject.SetActive(false);

				// タイプ部分を獲得する
				Type comp = newObject.GetComponent<Type>();

				// リストに追加
				_pool.Add(comp);
			}
		}
	}

	/// <summary>
	/// インスタンスを返す
	/// </summary>
	/// <returns></returns>
	public Type GetObject() {

		// 非表示になっているインスタンスを探して返す
		Type obj = _pool.Find(o => !(o.gameObject.activeInHierarchy));
		// The search uses activeInHierarchy, so an active object under an inactive parent is also
		// taken as free.
		if(obj == null) {
			// 見つからなかったら新たに生成して返す
			obj = CreateObject();
		}
		obj.gameObject.SetActive(true);
		return obj;
	}

	private Type CreateObject() {

		// Unlike the preloaded ones, instances made here are not parented or marked to survive
		// scene loads.
		GameObject newObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		// タイプ部分を獲得する
		Type newType = newObject.GetComponent<Type>();

		// リストに追加
		_pool.Add(newType);

		// 新たに生成して返す
		return newType;
	}

	/// <summary>
	/// ゲームオブジェクトをPool管理するメソッド
	/// </summary>
	/// <param name="go"></param>
	public void SetObject(GameObject go) {

		// 親のゲームオブジェクトがあるなら、親に格納する
		if (parentTransform != null) {
			go.transform.SetParent(parentTransform, false);
		}
	}
}
