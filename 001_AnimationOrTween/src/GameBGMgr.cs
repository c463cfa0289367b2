/*
 * Shows a background chosen by stage group and swaps it for a fever background while the character
 * manager is in fever mode. Start and Update both do nothing while offline.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBGMgr : MonoBehaviour {
    public List<GameObject> bgPrefabList = new List<GameObject>();

    public Transform bgTrans;
    public GameObject bgObj;
    public GameObject feverBG;
    /// <summary>
    /// Records which background is showing, so the objects are toggled once per fever transition
    /// rather than every frame.
    /// </summary>
    private bool isFeverInit = false;
	// Use this for initialization
	void Awake () {
	
	}
	void Start () {
        if(!NetworkManager.online)
        {
            return;
        }
        int playStageNumber = GameData.playStageNumber;
        // Each 15 stages share a background: stages 1–15 use index 0, and 16–30 use index 1.
        int bgType = (playStageNumber - 1) / 15;

        if (feverBG == null)
            feverBG = base.transform.FindChild("2DBG").FindChild("BG_fever").gameObject;
        bgObj = Util.CreateGameObject(bgTrans.gameObject,bgPrefabList[bgType]);
        bgObj.gameObject.SetActive(true);
	}

	// Update is called once per frame
    void Update () {
        if(!NetworkManager.online)
        {
            return;
        }
        if (GameMgr.instance.charaMgr.IsFeverMode)
        {
            if (!isFeverInit)
            {
                bgObj.SetActive(false);
                feverBG.SetActive(true);
                isFeverInit = true;
            }
        }
        else
        {
            if (isFeverInit)
            {
                bgObj.SetActive(true);
                feverBG.SetActive(false);
                isFeverInit = false;
            }
        }
	}
}
