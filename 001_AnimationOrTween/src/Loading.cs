/*
 * Shows a loading background while a level loads, then deactivates itself, which hides the
 * background again. On enable, the scene state picks the coroutine: title keeps the loading camera
 * on and then switches to the UI camera; play only waits.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour 
{
	public GameObject btnKakaoLogin;

	private static Loading _instance;
	public static Loading instance { get { return _instance; } }

	public GameObject bgSpriteObj;


	void OnEnable()
	{
		// If the background is not assigned, it is looked up by name.
		if (null == bgSpriteObj)
			bgSpriteObj  = GameObject.Find("LoadingBackground");

		bgSpriteObj.SetActive(true);

		if (SceneManager.instance.state == SCENE_STATE.TITLE)
		{
			StartCoroutine(LoadingMenu());
		}
		else if (SceneManager.instance.state == SCENE_STATE.PLAY)
		{
			StartCoroutine(LoadingGame());
		}
	}

	void OnDisable()
	{
		bgSpriteObj.SetActive(false);
	}

	IEnumerator LoadingMenu()
	{
		while (Application.isLoadingLevel == true)
		{
			CameraMgr.instance.OnCamera(CAMERA_KIND.LOADING);
			yield return null;
		}

		gameObject.SetActive(false);
		CameraMgr.instance.OffCamera(CAMERA_KIND.LOADING);
		CameraMgr.instance.OnCamera(CAMERA_KIND.UI);
	}

	IEnumerator LoadingGame()
	{
		while (Application.isLoadingLevel == true)
		{
			yield return null;
		}

		gameObject.SetActive(false);
	}
}
