/*
 * Shows a placeholder from ResourceManager until the real asset arrives, then replaces it with the
 * loaded object under this transform. Start instantiates whatever GetGameBGFromAsset returns; a
 * copy whose name starts with "_dummy" is kept hidden as the placeholder, and onCompleteLoadAsset
 * destroys it and instantiates the loaded asset.
 */
using UnityEngine;
using System;

public class LoadGameObject : MonoBehaviour 
{
	public string objectName;
	private GameObject dummyObject;

	void Start() 
	{
		GameObject prefab = ResourceManager.instance.GetGameBGFromAsset(objectName, onCompleteLoadAsset);
		GameObject loadObj = Instantiate(prefab) as GameObject;

		// 仮のオブジェクトを配置
		Vector3 localPosition = loadObj.transform.localPosition; 
		Quaternion localRotation = loadObj.transform.localRotation; 
		Vector3 localScale = loadObj.transform.localScale; 
		
		// Setting parent keeps the world pose, so the local values read beforehand are written
		// back to place the child relative to this object.
		loadObj.transform.parent = transform;
		loadObj.transform.localPosition = localPosition;
		loadObj.transform.localRotation = localRotation;
		loadObj.transform.localScale = localScale;
		dummyObject = null;

		// ダミーを見つける
		if (loadObj.name.StartsWith("_dummy"))
		{
			// ダミーならファイルのロードが終わるまで表示しない
			dummyObject = loadObj;
		}
		else
			loadObj.gameObject.SetActive(true);
	}

	// ファイルのロードが完了したら呼ばれる
	void onCompleteLoadAsset(string objName, UnityEngine.Object loadObj)
	{
		if (dummyObject != null)
		{
			// ダミーが存在していたら消す
			Destroy(dummyObject);
		}

		GameObject obj = Instantiate(loadObj) as GameObject;
		
		// 仮のオブジェクトを配置
		Vector3 localPosition = obj.transform.localPosition; 
		Quaternion localRotation = obj.transform.localRotation; 
		Vector3 localScale = obj.transform.localScale; 
		
		obj.transform.parent = transform;
		obj.name  = objName;		
		obj.transform.localPosition = localPosition;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		// 本体を表示
		obj.gameObject.SetActive(true);
	}
}
