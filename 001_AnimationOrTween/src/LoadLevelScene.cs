/*
 * A coroutine runs on Start. It clears pending popups and sounds when those managers exist,
 * unloads unused assets and forces a garbage collection. After waiting 0.1 seconds it tells
 * SceneManager to enter its state.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;

using UnityEngine;

public class LoadLevelScene : MonoBehaviour {
	// Use this for initialization
	void Start () {
    StartCoroutine(LoadLevel());
	}
  
  private IEnumerator LoadLevel()
  {
	  if( PopupManager.instance != null ) {
	  	PopupManager.instance.ClearPopupData();
	  }
	  
	  if( SoundManager.instance!=null )
		  SoundManager.instance.RemoveSounds();
	  Resources.UnloadUnusedAssets();
	  System.GC.Collect();
	  yield return new WaitForSeconds(0.1f);
	  SceneManager.instance.EnterState();

  }
	// Update is called once per frame
	void Update () {
	
	}
}
