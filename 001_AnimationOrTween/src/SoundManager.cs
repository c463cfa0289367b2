/*
 * Owns the game's audio sources, split into sound effects and background music, both keyed by the
 * name of the GameObject that holds each AudioSource. After each scene load it instantiates the
 * sound prefabs for the current SceneManager state as children of this object and sorts their
 * sources into the two dictionaries. RemoveSounds destroys those children and empties both
 * dictionaries. Playback methods look sources up by name, so an enum value maps to a lowercase
 * "snd_" or "bgm_" key. Volume settings from PlayerInfo are reapplied after each load because they
 * only reach sources already registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public GameObject goBgmParent;
    public GameObject goSoundParent;
    static public SoundManager instance;

	/// <summary>
	/// Keys are GameObject names as loaded; the enum-based play methods build lowercase keys, so
	/// only lowercase names can be reached that way.
	/// </summary>
	protected Dictionary<string, AudioSource> _dicBgm   = new Dictionary<string, AudioSource>();
	protected Dictionary<string, AudioSource> _dicSound = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Remembered so the music can restart after the app returns from the background.
    /// </summary>
    private Bgm currentBGM = Bgm.title;

    public void Awake()
    {
        // There is no duplicate check: the last instance to wake becomes the shared one.
        instance = this;
    }

    void OnLevelWasLoaded()
    {
        // The "Loading" scene loads no sounds, but volumes are still applied.
        if (Application.loadedLevelName == "Title")
        {
            LoadTitleBGM();
        }
        else if (Application.loadedLevelName != "Loading")
        {
            LoadSounds("sound_common");

            if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
            {
                LoadSounds("sound_loby");
            }
            else if (SceneManager.instance.state == SCENE_STATE.CUTSCENE)
            {
                LoadSounds("sound_cutscene");
            }
            else if (SceneManager.instance.state == SCENE_STATE.PLAY)
            {
                LoadSounds("sound_ingame");
            }
        }

        SetVolume(PlayerInfo.instance.soundFX);
        SetBGMVolume(PlayerInfo.instance.soundBGM);
    }


	void Start ()
	{   
        SetVolume(PlayerInfo.instance.soundFX);
        SetBGMVolume(PlayerInfo.instance.soundBGM);
	}

    void OnDestroy()
    {
    }

    public void LoadTitleBGM()
    {   
        string goPath = "Sounds/Bgm/";
        // Bgm.title formats to "bgm_title"; renaming the instance to that key makes the dictionary
        // key match what PlayBGM(Bgm.title) builds.
        string bgmKey = string.Format("bgm_{0}", Bgm.title);
        GameObject bgmObj = Resources.Load(goPath + bgmKey, typeof(GameObject)) as GameObject;
        if(bgmObj != null)
        {
            GameObject parentObj = Util.CreateGameObject(base.gameObject, bgmObj);
            parentObj.name = bgmKey;
            AudioSource audioSource = parentObj.GetComponent<AudioSource>();
            bgmKey = audioSource.name.ToLower();
            // On a second title load the first source stays in the dictionary, while the new
            // instance stays a child until RemoveSounds.
            if (_dicBgm.ContainsKey(bgmKey) == false)
            {
                _dicBgm.Add(bgmKey, audioSource);
            }   
        }
    }

    public void LoadSounds( string resourceName )
    {
        Object soundObj = null;
        
        // If the bundle is not cached yet, ResourceManager returns the "Prefabs/_dummy"
        // placeholder, and that is what gets instantiated here.
        soundObj = ResourceManager.instance.GetResourceFromSoundAsset(resourceName);
        
        if (soundObj != null)
		{
            GameObject parentObj = Util.CreateGameObject(base.gameObject, soundObj as GameObject );

            AudioSource[] audioSources = parentObj.GetComponentsInChildren<AudioSource>();
            for( int i=0 ; i<audioSources.Length ; ++i )
            {
                // Sources whose names start with "snd_" are effects; every other source counts as
                // music.
                if( audioSources[i].name.StartsWith( "snd_" ) )
                {
                    // Dictionary.Add throws ArgumentException on a name already present, so
                    // loading a bundle twice without RemoveSounds in between fails here.
                    _dicSound.Add(audioSources[i].name, audioSources[i] );
                }
                else
                {
                    _dicBgm.Add(audioSources[i].name, audioSources[i]);
                }
            }
        }
		else
		{
			Debug.Log( string.Format( "[SoundManager] sound_common is Null ") );
		}
    }

    public void RemoveSounds()
    {
        StopAllBgm();
        StopAllSound();

        // Children are destroyed from the last index down; Destroy takes effect at the end of the
        // frame, and clearing both dictionaries keeps later lookups from reaching the destroyed
        // sources.
        for (int i = base.transform.childCount - 1; 0 <= i; --i)
        {
            Object.Destroy(base.transform.GetChild(i).gameObject);
        }

        _dicBgm.Clear();
        _dicSound.Clear();
    }

    public bool IsContain(string name)
    {
        return _dicSound.ContainsKey(name);
    }

    public void SetVolume(float volume)
    {
        foreach (AudioSource audioSource in _dicSound.Values)
        {   
            // A volume of exactly 0 mutes instead of setting the level; any other value unmutes
            // and applies it, so a later non-zero call restores sound.
            if (volume == 0)
            {
                audioSource.mute = true;
            }
            else
            {
                audioSource.mute = false;
                audioSource.volume = volume;
            }
        }
    }

    public void SetBGMVolume(float volume)
    {
        foreach (AudioSource audioSource in _dicBgm.Values)
        {
            if (volume == 0)
            {
                audioSource.mute = true;
            }
            else
            {
                audioSource.mute = false;
                audioSource.volume = volume;
            }
        }
    }

    private void ForEachAudioSource(System.Action<AudioSource> act)
    {
        foreach (KeyValuePair<string, AudioSource> kvp in _dicSound)
        {
            act(kvp.Value);
        }
    }

    public void PlayBGM(Bgm bgm)
    {
        // For example, Bgm.title gives "bgm_title". currentBGM is set even when no source has that
        // key, so a later resume tries again.
        string bgmKey = string.Format("bgm_{0}", bgm.ToString()).ToLower();
        currentBGM = bgm;

        if (_dicBgm.ContainsKey(bgmKey))
        {
            PlayBGM(_dicBgm[bgmKey]);
        }
    }

    public bool PlayBGM(AudioSource audioSource)
    {
        // All music stops first, so this method leaves at most one track playing; the chosen track
        // is forced to loop.
        StopAllBgm();

        string bgmKey = audioSource.name;

        if (instance != null)
        {
            AudioSource thisBgm;
            if (_dicBgm.TryGetValue(bgmKey, out thisBgm) == false)
            {
                return false;
            }

            if (thisBgm.isPlaying)
            {
                return true;                
            }

            thisBgm.loop = true;
            thisBgm.Play();
        }

        return true;
    }

    public void StopBgm(AudioSource audioSource)
    {
        string bgmKey = audioSource.name;

        if (instance != null)
        {
            AudioSource thisBgm;
            if (_dicBgm.TryGetValue(bgmKey, out thisBgm) == false)
            {
                return;
            }

            if (thisBgm.isPlaying)
            {
                thisBgm.Stop();
            }
        }
    }

    public void StopAllBgm()
    {
        if (instance != null)
        {
            foreach (KeyValuePair<string, AudioSource> kvp in _dicBgm)
            {
                if (kvp.Value.isPlaying)
                {
                    kvp.Value.Stop();
                }
            }
        }
    }

    public void Play(Sound sound)
    {
		// A value X gives the key "snd_x"; an unknown key plays nothing.
		string bgmKey = string.Format("snd_{0}", sound.ToString()).ToLower();
        if (_dicSound.ContainsKey(bgmKey))
        {
            Play(_dicSound[bgmKey]);
        }
    }

    public bool IsPlay(AudioSource audioSource)
    {
        string bgmKey = audioSource.name;

        if (instance == null)
        {
            return false;            
        }

        AudioSource thisSound;
        if (_dicSound.TryGetValue(bgmKey, out thisSound) == false)
        {
            return false;
        }

        return thisSound.isPlaying;
    }

    public bool Play(AudioSource audioSource)
    {
        string bgmKey = audioSource.name;

        if (instance == null)
        {
            return false;
        }

        AudioSource thisSound;
        if (_dicSound.TryGetValue(bgmKey, out thisSound) == false)
        {
            return false;
        }
		
		// A sound already playing restarts from the beginning.
		if( thisSound.isPlaying ) StopSound( audioSource ) ;
		thisSound.Play();

        return true;
    }

    public bool Play(AudioSource audioSource, bool bLoop)
    {
        string bgmKey = audioSource.name;

        if (instance == null)
        {
            return false;
        }

        AudioSource thisSound;
        if (_dicSound.TryGetValue(bgmKey, out thisSound) == false)
        {
            return false;
        }

		if( thisSound.isPlaying ) StopSound( audioSource ) ;
        // Loop is only ever switched on here; a call with false leaves an earlier loop setting in
        // place.
        if (bLoop == true)
        {
            thisSound.loop = true;
        }
        // Unity requires the "VolumeEFFECT" tag to be defined in the project's tag list.
        thisSound.tag = "VolumeEFFECT";
        thisSound.Play();

        return true;
    }

    public void StopSound(AudioSource audioSource)
    {
        string bgmKey = audioSource.name;

        if (instance != null)
        {
            AudioSource thisSound;
            if (_dicSound.TryGetValue(bgmKey, out thisSound) == false)
            {
                return;
            }

            if (thisSound.isPlaying)
            {
                thisSound.Stop();
            }
        }
    }

    public void StopAllSound()
    {
        if (instance != null)
        {
            foreach (KeyValuePair<string, AudioSource> kvp in _dicSound)
            {
                if (kvp.Value.isPlaying)
                {
                    kvp.Value.Stop();
                }
            }
        }
    }


    void OnApplicationPause(bool flag)
    {
        if (flag) //-- background로 전환시 사운드 중지
        {
            StopAllSound();
        }
        else
        {
            // On return, the last requested music restarts through PlayBGM, which first stops all
            // music.
            PlayBGM(currentBGM);
        }
    }
}
