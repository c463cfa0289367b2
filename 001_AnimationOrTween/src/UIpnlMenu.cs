/*
 * Title menu that animates a loading label, shows the download percentage and reveals the start
 * button when initialisation completes, all driven by Messenger notifications subscribed in Start.
 * A splash panel appears only on the first Start in the process, and title music begins a second
 * later. Escape offers to quit once the start button is visible and no other popup is open. The
 * start button changes the scene state to the cutscene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIpnlMenu : MonoBehaviour
{
    public GameObject		btnStartWorld;
    public UILabel			lblDownLoadPercent;
    public GameObject		pnlSplash;
    
    /// <summary>
    /// Blocks a second quit popup until _onGameQuit receives an answer.
    /// </summary>
    private bool		_inputbackKey = false;
    /// <summary>
    /// Set by the first download percent, and it ends the dot animation for good so the percentage
    /// isn't overwritten.
    /// </summary>
    private bool        resouceDownloading = false;
    private int         loadingCount = 0;
    private string      loadingText = string.Empty;
    private string      loadingPeriod = ".";
	private static int ccc = 0;
	/// <summary>
	/// Static, so the splash shows only once per run even if the menu is created again.
	/// </summary>
	private static bool showSplash = true;

    void Awake()
    {
        if( btnStartWorld == null ) btnStartWorld = transform.FindChild( "btnStartWorld" ).gameObject;
		UIEventListener.Get ( btnStartWorld ).onClick -= OnStartWorld;
		UIEventListener.Get ( btnStartWorld ).onClick += OnStartWorld;
        btnStartWorld.SetActive(false);

		lblDownLoadPercent.text = string.Empty;
		
		Debug.Log("test UIpnlMenu awake");
		btnStartWorld.SetActive(false);
    }
    
    void Start()
    {
		Messenger.AddListener<int>( "DownloadPercent", Noti_DownloadPercent );
		Messenger.AddListener<string>( "LoadingState", Noti_LoadingState );
		Messenger.AddListener( "InitComplete", Noti_InitComplete );


		Debug.Log("test UIpnlMenu start");
		pnlSplash.gameObject.SetActive(false);
		if( showSplash == true )
		{
			showSplash = false;
			pnlSplash.SetActive(true);
			StartCoroutine( _SplashPlay() );
		}

		// Invoke by method name calls _Start one second later.
		Invoke( "_Start", 1f );

		StartCoroutine ( _loadingProgress () );
    }

	IEnumerator _SplashPlay()
	{
		// The two waits keep the splash up for about 0.9 seconds in all.
		yield return new WaitForSeconds( 0.1f );
		yield return new WaitForSeconds( 0.8f );
		pnlSplash.SetActive ( false );
	}
	

	void _Start()
	{
		SoundManager.instance.PlayBGM( Bgm.title );
	}
	   
    void OnEnable()
    {

    }

    void OnDisable()
    {

    }
   
    void Update()
    {
        // Escape opens the quit prompt only when loading has finished, the start button is
        // visible, no prompt is pending and no common popup is on top.
        if( Input.GetKeyDown( KeyCode.Escape ) && 
			!UIMgr.instance.IsLoadingProgress() &&
			btnStartWorld.activeSelf && 
			!_inputbackKey && 
			!PopupManager.instance.IsPopupOpen( "Normal" ) &&
			!UIMgr.instance.IsTopView( UI_VIEW.COMMON_POPUP ) )
        {
            PopupManager.instance.OpenPopupNow( "Normal", "YesNo", string.Empty, TextDatas.GetBackbuttonText(), string.Empty, _onGameQuit );
            _inputbackKey = true;
        }
    }
    
    private void _onGameQuit( string btnResult )
    {
        if( btnResult == "yes" )
        {
            Application.Quit();
        }
        
        // Any answer re-arms the back key, so a non-yes answer just closes the prompt.
        _inputbackKey = false;
    }

    private void Noti_InitComplete()
    {
        Debug.Log( "test OnInitComplete" );
        // The start button stays hidden from Awake until this notification arrives.
        btnStartWorld.SetActive ( true );
        lblDownLoadPercent.gameObject.SetActive(false);

    }
    
    private void Noti_DownloadPercent( int percent )
    {
        resouceDownloading = true;
        // The percentage follows a localised prefix, so 42 shows as that text followed by "42%".
        lblDownLoadPercent.text = TextDatas.GetText( 1070012 ) + string.Format( "{0}%", percent );
    }
    
    private void Noti_LoadingState( string msg )
    {
        Debug.Log( "Language Noti_LoadingState "+msg );
        loadingText = msg;
        loadingPeriod = ".";
        // A message containing 。 uses that character for the dots, otherwise ".". All periods of
        // both kinds are stripped from the base text, so "Loading..." becomes "Loading", and the
        // animation adds the dots back.
        if( loadingText.Contains( "。" ) ) loadingPeriod = "。";
        
        loadingText = loadingText.Replace( "。", string.Empty );
        loadingText = loadingText.Replace( ".", string.Empty );
        
        lblDownLoadPercent.text = msg;
        // Resetting the count restarts the dot cycle from the bare text.
        loadingCount = 0;
    }
    
    private IEnumerator _loadingProgress()
    {
        while( true )
        {
            // Ends the coroutine for good once downloading starts.
            if( resouceDownloading )
                break;
            
            // Steps through 0, 1, 2, 3, 2 and 1 dots, one step every 0.2 seconds, so a full cycle
            // takes 1.2 seconds.
            loadingCount %= 6;
            if( loadingCount == 0 ) lblDownLoadPercent.text = loadingText + string.Empty;
            if( loadingCount == 1 ) lblDownLoadPercent.text = loadingText + loadingPeriod;
            if( loadingCount == 2 ) lblDownLoadPercent.text = loadingText + loadingPeriod + loadingPeriod;
            if( loadingCount == 3 ) lblDownLoadPercent.text = loadingText + loadingPeriod + loadingPeriod + loadingPeriod;
            if( loadingCount == 4 ) lblDownLoadPercent.text = loadingText + loadingPeriod + loadingPeriod;
            if( loadingCount == 5 ) lblDownLoadPercent.text = loadingText + loadingPeriod;
            
            loadingCount++;
            
            yield return new WaitForSeconds( 0.2f );
        }
    }
    
    void OnDestroy()
    {
        Debug.Log( "###########test OnInitComplete 3" );
    }

    private void OnStartWorld( GameObject go )
    {
		if( PlayerInfo.instance.currStage == 1 )
		{
			SceneManager.instance.ChangeState( SCENE_STATE.CUTSCENE );
		}
		else
		{
			SceneManager.instance.ChangeState( SCENE_STATE.CUTSCENE );
		}
    }
}
