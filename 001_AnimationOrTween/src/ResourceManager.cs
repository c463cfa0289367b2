/*
 * Caches loaded Unity objects by name in two dictionaries, one for sound names and one for
 * everything else. While asset files load in the background through AssetFileLoader, it hands out
 * a shared placeholder. GetResource fills the caches from Resources on demand. The ...FromAsset
 * methods return the cached object or the "Prefabs/_dummy" prefab and start a file load whose
 * result reaches the caller only through the completeLoad callback. WorldMapPreLoading chooses
 * which world-map files to request around a stage, and a single instance survives scene changes
 * through the static instance field.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    static public ResourceManager instance;
    public AssetFileLoader assetLoader = new AssetFileLoader();

    public Dictionary<string, Object> resSoundObjects = new Dictionary<string,Object>();
    public Dictionary<string, Object> resObjects = new Dictionary<string,Object>();

    void Awake()
    {
        // The first instance to wake becomes the shared one and is kept across scene loads; any
        // later copy destroys its whole GameObject at once.
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

	void Start ()
    {
	}

    public void RemoveAllResources()
    {
        // Only the general cache is emptied; entries in resSoundObjects stay. UnloadUnusedAssets
        // can then free objects that nothing references any more.
        resObjects.Clear();

        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }

    public void AddResource(string name, Object obj)
    {
        // "sound_" anywhere in the name routes to the sound cache; in either cache a duplicate
        // name keeps the object that was added first.
        if (name.Contains("sound_") == true)
        {
            if (resSoundObjects.ContainsKey(name) == false)
            {
                resSoundObjects.Add(name, obj);
            }      
        }
        else
        {
            if (resObjects.ContainsKey(name) == false)
            {
                resObjects.Add(name, obj);
            }          
        }
    }

    public Object GetResource(string name)
    {
        Object returnObject = null;

        // The hit test covers resObjects only, so a "sound_" name always goes through
        // Resources.Load, and the sound cache then returns whichever object was stored under that
        // name first. Returns null when Resources has nothing at that path.
        if (resObjects.TryGetValue(name, out returnObject) == false)
        {
            Object resource = Resources.Load(name, typeof(Object));
            if (resource == null)
                return null;

            
            // Unlike AddResource, only a leading "sound_" selects the sound cache here.
            if (name.StartsWith("sound_") == true)
            {
                if (resSoundObjects.ContainsKey(name) == false)
                {
                    resSoundObjects.Add(name, resource);
                }

                return resSoundObjects[name];
            }
            else 
            {
                if (resObjects.ContainsKey(name) == false)
                {
                    resObjects.Add(name, resource);
                }

                return resObjects[name];
            }

        }


        return returnObject;
    }


    /// <summary>
    /// 리소스 에셋 파일을 다운로드,저장 후 로드.
    /// </summary>
    public Object GetResourceFromAsset(string name, System.Action<string, Object> completeLoad = null)
    {
        Object returnObject = null;

        // On a miss the placeholder is returned right away and the real object arrives later
        // through completeLoad; if the placeholder itself cannot be loaded, null is returned and
        // no file load starts. A cache hit never calls completeLoad.
        if (resObjects.TryGetValue(name, out returnObject) == false)
        {
            Object dummy = GetResource("Prefabs/_dummy");
            if (dummy != null)
            {
                // The cast yields null if the placeholder is not a GameObject.
                returnObject = dummy as GameObject;

                assetLoader.loadAssetFromFile(name, completeLoad);

                return returnObject;
            }
        }


        return returnObject;
    }


    public Object GetResourceFromSoundAsset(string name, System.Action<string, Object> completeLoad = null)
    {
        Object returnObject = null;

        if (resSoundObjects.TryGetValue(name, out returnObject) == false)
        {
            Object dummy = GetResource("Prefabs/_dummy");
            if (dummy != null)
            {
                returnObject = dummy as GameObject;

                assetLoader.loadAssetFromFile(name, completeLoad);

                return returnObject;
            }
        }


        return returnObject;
    }


    public void LoadStagesFromAsset(string name, System.Action<string, Object> completeLoad = null)
    {
        // Neither this nor LoadTextResourceFromAsset checks a cache; each call starts a new file
        // load.
        assetLoader.loadAssetFromFile(name, completeLoad);
    }


    public void LoadTextResourceFromAsset(string name, System.Action<string, Object> completeLoad = null)
    {
        Debug.Log(string.Empty);
        
        assetLoader.loadAssetFromFile(name, completeLoad);
    }


    /// <summary>
    /// 게임 화면에서 호출 stageNum = -1,  worldMap_07(보상창) 다운로드 
    /// 스테이지 선택 화면에서 호출 stageNum = Curr Stage - 1, 
    /// </summary>
    public void WorldMapPreLoading(int stageNum, System.Action<string, Object> completeLoad = null)
    {
        // With -1, all eight maps 00 to 07 are requested, and only the last request carries
        // completeLoad.
        if (stageNum == -1)
        {
            GetResourceFromAsset("WorldMap_00");
            GetResourceFromAsset("WorldMap_01");
            GetResourceFromAsset("WorldMap_02");
            GetResourceFromAsset("WorldMap_03");
            GetResourceFromAsset("WorldMap_04");
            GetResourceFromAsset("WorldMap_05");
            GetResourceFromAsset("WorldMap_06");

            GetResourceFromAsset("WorldMap_07", completeLoad);
        }
        else
        {
            // Fifteen stages per map: stageNum 40 gives index 2, so maps 01, 02 and 03 are
            // requested with completeLoad on 03; stageNum 105 gives index 7, so only 06 and 07 are
            // requested, with completeLoad on 07.
            int worldMapIndex = stageNum / 15;

            if (worldMapIndex - 1 >= 0)
            {
              // D2 pads to two digits, so index 1 becomes "WorldMap_01".
              GetResourceFromAsset( string.Format( "WorldMap_{0:D2}", worldMapIndex - 1 ));
            }

            if (worldMapIndex + 1 <= 07)
            {
              GetResourceFromAsset( string.Format( "WorldMap_{0:D2}", worldMapIndex ));
              GetResourceFromAsset( string.Format( "WorldMap_{0:D2}", worldMapIndex + 1 ), completeLoad);
            }
            else
            {
              GetResourceFromAsset( string.Format( "WorldMap_{0:D2}", worldMapIndex ), completeLoad);
            }
        }
    }

    public void loadSounds()
    {
        // These four go through the general-cache path, with no callback.
        GetResourceFromAsset("sound_common");

        GetResourceFromAsset("sound_cutscene");

        GetResourceFromAsset("sound_ingame");

        GetResourceFromAsset("sound_loby");
    }


	public GameObject GetGameBGFromAsset(string name, System.Action<string, Object> completeLoad)
	{
		// A prefab bundled under Resources wins; otherwise the asset-file path is used, which may
		// return the placeholder while the file loads.
		GameObject obj = GetResource( "Prefabs/GameBG/" + name ) as GameObject ;
		if( obj != null ) return obj ;

		return GetResourceFromAsset(name, completeLoad ) as GameObject ;
	}
}
