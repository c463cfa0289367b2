/*
 * Shows a photo named by a URL as a tk2d sprite, taking it from a static in-memory texture table
 * first, then from a local cache folder, and only then from the network. Callers pass a URL to
 * down, which queues the component on a static list; nextDown takes the head and runs doDownLoad.
 * The static isStackDownload flag lets only one fetch run at a time, and each finish, error or
 * disable calls nextDown to move the queue on. Photos are keyed by the text after the URL's last
 * slash; fetched ones are saved as PNG files, and fetched or disk-read textures enter the table,
 * which evicts its least recently used entry once it holds resetLimit items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PhotoDownLoaderTK2D : MonoBehaviour
{
	/// <summary>
	/// Created once in Start and handed to the MeshRenderer on every load; OnDestroy destroys it.
	/// </summary>
	private Material mMat;
	public string url = string.Empty;
	[HideInInspector]
	private Vector2 photoSize = new Vector2(63, 63);
	int ssize = 10;
	
	int ver_p = 1;
	
	public int loadedImgWidth;
	public int loadedImgHeight;
	
	private tk2dSpriteFromTexture _ut;
	
	/// <summary>
	/// Caches the sibling tk2dSpriteFromTexture on first use; GetWidth and GetHeight read _ut
	/// directly, so they return 0 until this getter has run.
	/// </summary>
	private tk2dSpriteFromTexture ut
	{
		get {
			if (_ut == null) {
				_ut = GetComponent<tk2dSpriteFromTexture>();
			}
			
			return _ut;
		}
	}

    /// <summary>
    /// Shared by all instances and counts every texture applied; on the 201st load (count passes
    /// resetLimit of 200) Resources.UnloadUnusedAssets runs and the count restarts at 0.
    /// </summary>
    private static int loadCount = 0;
    /// <summary>
    /// Also caps how many textures photoDatabase keeps (see setTexture).
    /// </summary>
    private int resetLimit = 200;

    private static PhotoDownLoaderTK2D _instance = null;
    /// <summary>
    /// Holds the most recently awakened component; logs and returns null when none has woken.
    /// </summary>
    public static PhotoDownLoaderTK2D instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log("PhotoDownLoaderTK2D is null");
            }

            return _instance;
        }
    }

    /// <summary>
    /// Shared lock: while true, nextDown starts nothing, so one load runs at a time.
    /// </summary>
    public static bool isStackDownload = false;

	void Awake() { 
        _instance = this; 
		
		checkOldPhoto();
	}
	
	private static Dictionary<string, Texture2D> photoDatabase = new Dictionary<string ,Texture2D>();
	/// <summary>
	/// Photo names ordered from least to most recently used; memoryLoad moves a name to the end and
	/// setTexture evicts index 0.
	/// </summary>
	private static List<string> databaseIndex = new List<string>();
    private Vector3 localPosition = Vector3.zero;


    /// <summary>
    /// Processed first-in first-out; an instance queued again moves to the back.
    /// </summary>
    public static List<PhotoDownLoaderTK2D> downloadStack;
	private static List<string> localFileList;
	
	/// <summary>
	/// Empties the queue and releases the lock; a coroutine already running still finishes and
	/// calls nextDown itself.
	/// </summary>
	public static void downloadInit()
	{
		if (downloadStack == null) downloadStack = new List<PhotoDownLoaderTK2D>();
		downloadStack.Clear();
		
		isStackDownload = false;
		
		if (instance == null) return;
		
		instance.checkOldPhoto();
	}
	
	private bool isStarted = false;
	private bool isLoaded  = false;
	
	void Start()
	{
		isStarted = true;

        if (localPosition == Vector3.zero)
            localPosition = transform.localPosition;

        if (downloadStack == null)
            downloadStack = new List<PhotoDownLoaderTK2D>();

        // memoryLoad and localDown call Start early when needed, and Unity calls it again later;
        // this check keeps that second call from making another material.
        if (mMat == null)
            mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
	}
	
	public void init()
	{
		init(string.Empty);
	}
	
	/// <summary>
	/// Hides the sprite and clears url, then tries to show _url straight from memory or disk; an
	/// empty _url loads nothing.
	/// </summary>
	public void init(string _url)
	{
		isLoaded = false;
		
		ut.enabled = false;

        url = string.Empty;
		
		checkPhotoPool(_url);
	}
	
	public void init(string _url, float _size)
	{	
		photoSize.x = _size;
		photoSize.y = _size;
		
		init(_url);
	}
	
	/// <summary>
	/// Applies the scale at once; the load paths apply photoSize only when a texture arrives.
	/// </summary>
	public void SetPhotoSize(Vector2 vSize)
	{
		photoSize = vSize;
		transform.localScale = new Vector3 (photoSize.x, photoSize.y, 1f);
	}

    public void down(string _url)
    {
        down(_url, photoSize.x); 
    }
    /// <summary>
    /// Names equal to "404" are ignored. A sprite that is enabled but has no texture is reset
    /// through init first, which may load from cache right away.
    /// </summary>
    public void down(string _url, float _size)
    {
		if (getName(_url) == "404") 	return;			
		
        if (ut.enabled && ut.texture == null)
            init(_url);

        photoSize.x = _size;
        photoSize.y = _size;
		
		url = _url;
		
		addDownLoadStack(this);
    }
	
	private void addDownLoadStack(PhotoDownLoaderTK2D pd)
	{
		if (downloadStack == null) downloadStack = new List<PhotoDownLoaderTK2D>();
		
		// Removing first keeps each instance in the queue once, at its end.
		if (downloadStack.Contains(pd)) downloadStack.Remove(pd);
		
		downloadStack.Add(pd);
		
		nextDown();			
	}	
	
	/// <summary>
	/// Skips destroyed, empty-URL or "404" entries by recursion until one starts loading or the
	/// queue is empty.
	/// </summary>
	public void nextDown()
	{
		if (isStackDownload) return;
		if (downloadStack.Count <= 0) return;
		
		PhotoDownLoaderTK2D	photoDown = downloadStack[0];
		
		downloadStack.Remove(photoDown);
		
		if (photoDown == null || photoDown.url == string.Empty || getName(photoDown.url) == "404")
		{
			nextDown();
			return;
		}
		
		photoDown.doDownLoad();
	}	
	
	/// <summary>
	/// checkPhotoPool may load from memory or disk here, and isLoaded stops a second load; either
	/// way the queue moves on. isLoaded is set before the coroutine so a repeat call cannot start a
	/// second fetch.
	/// </summary>
	public void doDownLoad()
	{
		if (checkPhotoPool() || isLoaded) 
		{
			nextDown();
			return;
		}
		
        isLoaded = true;
		
        StartCoroutine(_doDownLoad());
	}
	
	private bool isDownloading = false;
	private bool isInterrupted = false;
	
	void OnDisable()
	{
		// A stopped coroutine would keep the shared lock, so it is released here.
		if (!isDownloading) return;
		
		isDownloading = false;
		isInterrupted = true;
		isLoaded = false;
		isStackDownload = false;
		nextDown();
	}
	
	/// <summary>
	/// Re-queues an instance whose fetch OnDisable cut short.
	/// </summary>
	void OnEnable()
	{
		if (!isInterrupted) return;
		
		isInterrupted = false;
		addDownLoadStack(this);
	}
	
	public IEnumerator _doDownLoad() 
	{		
		isStackDownload = true;
		isDownloading = true;

        WWW www = new WWW (url);		
		
		yield return www;
		isDownloading = false;
		
		if (www.error != null)
		{
			isStackDownload = false;
			nextDown();
		}
		else if (www.isDone)
		{
			// Textures 10 pixels wide or less are neither shown nor cached, but the lock is still
			// released and the queue advances.
			if (www.texture != null && www.texture.width > 10)
			{
				Texture2D tex = www.texture;
				mMat.mainTexture = tex;	
				
				//create sprite collection
				tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
				spriteCollectionSize.width = ssize;
				spriteCollectionSize.height = ssize;
				spriteCollectionSize.type = tk2dSpriteCollectionSize.Type.PixelsPerMeter;
				spriteCollectionSize.pixelsPerMeter = 1000;
				MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
				mesh.material = mMat;
				
				ut.texture = tex;
				ut.spriteCollectionSize = spriteCollectionSize;
				
				transform.localScale = new Vector3 (photoSize.x, photoSize.y, 1f);
				
				ut.enabled = true;
				
				saveFile(getName(www.url), tex);	
				setTexture(getName(www.url), tex);	
				
				www.Dispose();

                loadCount++;

                if (loadCount > resetLimit)
                {
                    Resources.UnloadUnusedAssets();
                    loadCount = 0;
                }
			}
			
			isStackDownload = false;
			
			nextDown();
		}		
	}
	
	void OnDestroy() 
	{
		if (mMat != null)
		{
			DestroyImmediate(mMat);	
		}
	}

    /// <summary>
    /// Reads the whole file synchronously and holds the shared lock meanwhile; LoadImage replaces
    /// the texture's size and contents with the decoded image.
    /// </summary>
    public void localDown(string _url)
    {
        if (isLoaded) return;

        isLoaded = true;
        string path = _url;
		
		if (!isStarted)
			Start();

        isStackDownload = true;

        System.IO.FileStream f = System.IO.File.OpenRead(path);
        byte[] data = new byte[f.Length];
        f.Read(data, 0, (int)f.Length);
        f.Close();

        Texture2D tex = new Texture2D((int)photoSize.x, (int)photoSize.y, TextureFormat.ETC_RGB4, false);

        tex.LoadImage(data);

        mMat.mainTexture = tex;

        //create sprite collection
        tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
        spriteCollectionSize.width = ssize;
        spriteCollectionSize.height = ssize;
        spriteCollectionSize.type = tk2dSpriteCollectionSize.Type.PixelsPerMeter;
        spriteCollectionSize.pixelsPerMeter = 1000;
        MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
        mesh.material = mMat;

        ut.texture = tex;
        ut.spriteCollectionSize = spriteCollectionSize;

        transform.localScale = new Vector3(photoSize.x, photoSize.y, 1f);

        ut.enabled = true;

        loadCount++;

        if (loadCount > resetLimit)
        {
            Resources.UnloadUnusedAssets();
            loadCount = 0;
        }

        // Only the table is updated, since the image already comes from disk.
        setTexture(getName(_url), tex);

        isStackDownload = false;
    }
	
	private bool checkPhotoPool()
	{
		return checkPhotoPool(url);
	}
	
	/// <summary>
	/// True means nothing needs fetching: an empty URL, a hit in photoDatabase (shown via
	/// memoryLoad) or a path in localFileList (shown via localDown). Example: "x/y/b.png" gives
	/// name "b.png" and path temporaryCachePath + "/photo/b.png".
	/// </summary>
	private bool checkPhotoPool(string _url)
	{
		if (_url == null || _url == string.Empty) return true;	
		
		string _photoName = getName(_url);
		string path = getPath() + _photoName;
				
        if (photoDatabase.ContainsKey(_photoName) && photoDatabase[_photoName] != null)
        {
            memoryLoad(_photoName);
            return true;
        }
        else if (localFileList.Contains(path))
        {
            localDown(path);
            return true;
        }				
		
		return false;
	}
	
	/// <summary>
	/// Skips images under 10 pixels wide, paths already recorded and files that already exist;
	/// otherwise writes PNG bytes and records the path.
	/// </summary>
	public void saveFile(string name, Texture2D photo)
	{
		if (photo.width < 10) return;
		
		string path = getPath() + name;
		
		if (localFileList.Contains(path)) return;	
		byte[] bytes = photo.EncodeToPNG();
		if (System.IO.File.Exists(path)) return;
		
		System.IO.FileStream file = System.IO.File.Open(path, System.IO.FileMode.Create); 
		System.IO.BinaryWriter binary = new System.IO.BinaryWriter(file);
		binary.Write(bytes); 
		file.Close(); 	
		
		localFileList.Add (path);
	}


    private bool isChecked = false;
	
	/// <summary>
	/// Runs once per instance and replaces the shared localFileList with an empty list.
	/// </summary>
	private void checkOldPhoto()
	{
		if (isChecked) return;
		
		isChecked = true;
		
		localFileList = new List<string>();
	}
	
	/// <summary>
	/// Returns the text after the last '/', or an empty string when there is none: "a/b/c.jpg"
	/// gives "c.jpg".
	/// </summary>
	private string getName(string url)
	{
		int index = url.LastIndexOf('/');
		
		if (index < 0) return string.Empty;
		
		return url.Substring(index + 1);
	}
	
	/// <summary>
	/// Creates the cache folder on demand, so every caller gets a folder that exists.
	/// </summary>
	private string getPath()
	{
		string ret 	 = Application.temporaryCachePath + "/photo/";

		
		if(!System.IO.Directory.Exists(ret)) System.IO.Directory.CreateDirectory(ret);
			
		return ret; 
	}
	
	/// <summary>
	/// Marks the name as most recently used; if the table has no entry for it, the sprite stays
	/// hidden.
	/// </summary>
	public void memoryLoad(string photoName)
	{
		if (isLoaded) return;		
		isLoaded = true;
		
		if (!isStarted)
			Start();
		
		
		if (photoDatabase.ContainsKey(photoName))
		{
			databaseIndex.Remove(photoName);
			databaseIndex.Add(photoName);
			
			isStackDownload = true;
			
			Texture2D tex = photoDatabase[photoName];
			mMat.mainTexture = tex;	
			tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
			spriteCollectionSize.width = ssize;
			spriteCollectionSize.height = ssize;
			spriteCollectionSize.type = tk2dSpriteCollectionSize.Type.PixelsPerMeter;
			spriteCollectionSize.pixelsPerMeter = 1000;
			
			MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
			mesh.material = mMat;
			
			ut.texture = tex;
			ut.spriteCollectionSize = spriteCollectionSize;
				
			transform.localScale = new Vector3 (photoSize.x, photoSize.y, 1f);
			
			ut.enabled = true;

            loadCount++;

            if (loadCount > resetLimit)
            {
                Resources.UnloadUnusedAssets();
                loadCount = 0;
            }
				
			isStackDownload = false;
		}
		else
			ut.enabled = false;
	}
			
	/// <summary>
	/// A texture under the same name is destroyed and replaced. When the table already holds
	/// resetLimit (200) names, the oldest is destroyed first, so adding one leaves 200. Its size is
	/// copied into loadedImgWidth and loadedImgHeight.
	/// </summary>
	public void setTexture(string photoName, Texture2D photo)
	{
		if (photo == null || photo.width < 10)
        {
            return;
        } 

		
		if (photoDatabase.ContainsKey(photoName)) 
		{
			Texture2D tex = photoDatabase[photoName];
			photoDatabase.Remove(photoName);
			GameObject.DestroyImmediate(tex);
			
			databaseIndex.Remove(photoName);
		}

		if (databaseIndex.Count >= resetLimit) 
		{
			Texture2D tex = photoDatabase[databaseIndex[0]];
			photoDatabase.Remove(databaseIndex[0]);
			GameObject.DestroyImmediate(tex);
				
			databaseIndex.RemoveAt(0);
		}
			
		photoDatabase.Add(photoName, photo);
		databaseIndex.Add(photoName);
			
		loadedImgWidth = photoDatabase[photoName].width;
		loadedImgHeight = photoDatabase[photoName].height; 
	}
	
	public int GetWidth()
	{
		if (_ut == null || _ut.texture == null) return 0;
		return _ut.texture.width;
	}
	
	public int GetHeight()
	{
		if (_ut == null || _ut.texture == null) return 0;
		return _ut.texture.height;
	}
}
