/*
 * Finds and caches the editor component by scene object name, removes itself when playing online,
 * and Init loads stage XML when the data file exists, otherwise clears stage data.
 */
using UnityEngine;
using System.IO;

public class EditorObj : MonoBehaviour
{
	static EditorObj _inst;
	
	void Awake()
	{
		if(Application.isPlaying)
		{
			if(NetworkManager.online)
				DestroyImmediate(gameObject);
		}
	}
	
	public static EditorObj inst
	{
		get
		{
			if(_inst == null)
				_inst = GameObject.Find("EdtiorObj").GetComponent<EditorObj>();
			return _inst;
		}
	}

	public void Init()
	{
		string path = Application.dataPath + "/StageData/stage.xml";
		if(File.Exists(path))
		{
			StagesData.instance.LoadXMLData();
		}
		else
		{
			StagesData.instance.Clear();
		}
	}
}
