/*
 * Uses the same placeholder-then-replace loading as LoadGameObject, but in Awake. The loaded map's
 * material gets its main texture scale reset to 1,1.
 */
using UnityEngine;
using System;

public class LoadStageMap : MonoBehaviour 
{
	public string objectName;
	private GameObject dummyObject;

	void Awake() 
	{
		GameObject prefab = ResourceManager.instance.GetGameBGFromAsset(objectName, onCompleteLoadAsset);
		GameObject loadObj = Instantiate(prefab) as GameObject;
		// Unlike the loaded map, the placeholder is parented without restoring its local values
		// and is not activated here.
		loadObj.transform.parent = transform;

		// ダミーを見つける
		dummyObject = null;
		if (loadObj.name.StartsWith("_dummy"))
		{
			// ダミーならファイルのロードが終わるまで表示しない
			dummyObject = loadObj;
		}		
	}

	void Start() 
	{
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

		obj.renderer.material.mainTextureScale = new Vector2(1.0f, 1.0f);
	}
}
