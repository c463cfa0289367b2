/*
 * Bootstraps persistent manager objects the first time a scene loads, then loads save data and
 * tables. Awake builds two holder objects, creates each manager from a Resources prefab under the
 * manager holder, and stores its component in a static field. The static fields act as a cache:
 * InitManager only creates a manager whose field is still null.
 */
using UnityEngine;

public class TestScene : MonoBehaviour {
    public GameObject managerParent;
    public GameObject dataParent;
    public static UIMgr uiMgr;
    public static GameMgr gameMgr;
    public static CameraMgr camMgr;
    public static TutorialMgr tutorialMgr;
    public static SceneManager sceneManager;
    public static LoginManager loginManager;
    public static NetworkManager networkManager;
    public static PopupManager popupManager;
    public static SoundManager soundManager;

	// Use this for initialization
	void Awake () {
        // A scene manager left over from an earlier scene means setup already ran, so this copy
        // removes itself before any loading happens again.
        if(SceneManager.instance != null)
        {
            GameObject.DestroyObject(gameObject);
            return;
        }
        InitManager();
        // Has to run after InitManager, because SceneManager.instance is only known to exist once
        // the scene manager prefab has been created.
        SceneManager.instance.LoadDatas();
        TableManager.loadTables();
        TableManager.loadTextTables();

        // When the game scene is started directly, the stage number is taken from the game manager
        // so later stage lookups use the level being played.
        if(Application.loadedLevelName == "Game") {
            GameData.playStageNumber = GameMgr.instance.stageNum;
        }
        
	}

	void Start () {

	}

    /// <summary>
    /// Clearing the cached references lets a later InitManager call see null and create those
    /// managers again.
    /// </summary>
    void OnDestroy() {
        uiMgr = null;
        gameMgr = null;
        camMgr = null;
        tutorialMgr = null;
        sceneManager = null;
        networkManager = null;
        popupManager = null;
        soundManager = null;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitManager()
    {
        // Each holder is found by name first and created only if missing, then kept across scene
        // loads so the managers under it survive too.
        if(managerParent == null)
        {
            managerParent = GameObject.Find("02.MANAGER");
            if(managerParent == null)
            {
                GameObject eventManagerGameObject = new GameObject();
                eventManagerGameObject.name = "02.MANAGER";
                managerParent = eventManagerGameObject;
            }
            Util.DontDestroyObject(managerParent);
        }

        if (dataParent == null)
        {
            dataParent = GameObject.Find("01.DATAS");
            if (dataParent == null)
            {
                GameObject eventManagerGameObject = new GameObject();
                eventManagerGameObject.name = "01.DATAS";
                dataParent = eventManagerGameObject;
            }
            Util.DontDestroyObject(dataParent);
        }

        // The scene manager is created first because the play-state check at the end of this
        // method reads SceneManager.instance.
        if (sceneManager == null)
        {
            string path = "Prefabs/Manager/SceneManager";
            GameObject managerObj = Util.CreateGameObject(managerParent, path, "SceneManager");
            sceneManager = managerObj.GetComponent<SceneManager>();
            Util.DontDestroyObject(managerObj);
        }

        if (uiMgr == null)
        {
            string path = "Prefabs/Manager/UIMgr";
            GameObject managerObj = Util.CreateGameObject(managerParent,path,"UIMgr");
            uiMgr = managerObj.GetComponent<UIMgr>();
            Util.DontDestroyObject(managerObj);
        }

        if (camMgr == null)
        {
            string path = "Prefabs/Manager/CamMgr";
            GameObject managerObj = Util.CreateGameObject(managerParent, path, "CamMgr");
            camMgr = managerObj.GetComponent<CameraMgr>();
            Util.DontDestroyObject(managerObj);
        }

		if (tutorialMgr == null)
		{
			string path = "Prefabs/Manager/TutorialMgr";
			GameObject managerObj = Util.CreateGameObject(managerParent, path, "TutorialMgr");
			tutorialMgr = managerObj.GetComponent<TutorialMgr>();
			Util.DontDestroyObject(managerObj);
		}

		if (soundManager == null)
		{
			string path = "Prefabs/Manager/SoundManager";
			GameObject managerObj = Util.CreateGameObject(managerParent, path, "SoundManager");
			soundManager = managerObj.GetComponent<SoundManager>();
			Util.DontDestroyObject(managerObj);
		}

		// The LineManager prefab is only created when the scene state is PLAY, and its test login
		// flag is set right away.
		if (SceneManager.instance.state == SCENE_STATE.PLAY)
		{
			string path = "Prefabs/Manager/LineManager";
			GameObject managerObj = Util.CreateGameObject(managerParent, path, "LineManager");
			Util.DontDestroyObject(managerObj);
			loginManager = managerObj.GetComponent<LoginManager>();
			LineManager.instance.testLogin = true;

		}
    }

}
