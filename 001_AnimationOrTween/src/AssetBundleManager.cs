using System.Collections;
using UnityEngine;

/// <summary>
/// The asset download of login step 7. The asset files ship with the game (AssetFileLoader reads
/// them), so the download ends at once: it reports 100% and moves the login on, on the next frame.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	static AssetBundleManager _instance;

	/// <summary>
	/// No scene holds it, so the first use makes it on a kept object.
	/// </summary>
	public static AssetBundleManager instance
	{
		get
		{
			if (_instance == null)
				new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void startDownloadAsset()
	{
		StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		yield return null;

		Messenger.Broadcast<int>(Consts.DownloadPercent, 100);
		LoginManager.instance.NextStep();
	}
}
