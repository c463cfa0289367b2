using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads a named asset file (a table, the stage data, a world map, a sound bank) from the shipped
/// assets under Resources/AssetFiles, caches it in ResourceManager and hands it to the callback
/// on a later frame, with the bare name.
/// </summary>
[Serializable]
public class AssetFileLoader
{
	public void loadAssetFromFile(string name, Action<string, Object> onLoaded)
	{
		ResourceManager.instance.StartCoroutine(Load(name, onLoaded));
	}

	IEnumerator Load(string name, Action<string, Object> onLoaded)
	{
		yield return null;

		Object obj = Resources.Load("AssetFiles/" + name);
		if (obj == null)
		{
			Debug.LogError("AssetFileLoader: no asset file " + name);
			yield break;
		}
		ResourceManager.instance.AddResource(name, obj);
		if (onLoaded != null)
			onLoaded(name, obj);
	}
}
