/*
 * In-game settings panel: it shows and changes the BGM and sound-effect switches stored on
 * PlayerInfo, and opens the how-to-play view. Show fills the toggles and labels each time the
 * panel opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIpnlIngameSetting : UIPnlView 
{
	public GameObject btnBack;
	public UIButton btnHowToplay;
	public UIToggle	chkSoundBGM;
	public UIToggle chkSoundFX;
	public UILabel lblTextSoundBGM;
	public UILabel	lblTextSoundFX;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Removing each handler before adding it keeps the buttons from firing twice.
		UIEventListener.Get( btnBack ).onClick -= OnClickBack;
		UIEventListener.Get( btnBack ).onClick += OnClickBack;
		
		UIEventListener.Get( btnHowToplay.gameObject ).onClick -= OnClickHowtoPlay;
		UIEventListener.Get( btnHowToplay.gameObject ).onClick += OnClickHowtoPlay;
	}
	
	public override void Show( string dataStr, Dictionary<string, string> options )
	{
		base.Show( dataStr, options );
		
		uiMgr.OnBackScreen();
		gameObject.SetActive( true );
		
		SetInfo ();
	}
	
	public override void Hide()
	{
		base.Hide();
		OffPnlView();
	}
	
	/// <summary>
	/// The toggles mirror PlayerInfo, where 0 means off and any other value means on.
	/// </summary>
	void SetInfo()
	{
		lblTextSoundBGM.text = TextDatas.GetText( 1000094 );
		lblTextSoundFX.text = TextDatas.GetText( 1000095 );
		
		if( PlayerInfo.instance.soundBGM == 0 )
		{

			chkSoundBGM.value = false;
		}
		else
		{

			chkSoundBGM.value = true;
		}
		
		if( PlayerInfo.instance.soundFX == 0 )
		{
		
			chkSoundFX.value = false;
		}
		else
		{

			chkSoundFX.value = true;
		
		}
	} 
	
	/// <summary>
	/// Reads the toggle's current value. On stores 1 and sets full volume, off stores 0 and mutes.
	/// </summary>
	public void OnClickSoundBGM()
	{
		if( chkSoundBGM.value )
		{
			PlayerInfo.instance.soundBGM = 1;
			SoundManager.instance.SetBGMVolume( 1f );
		}
		else
		{
			PlayerInfo.instance.soundBGM = 0; 
			SoundManager.instance.SetBGMVolume( 0f );
		}
	}
	
	public void OnClickSoundFX() 
	{
		if( chkSoundFX.value )
		{
			PlayerInfo.instance.soundFX = 1;
			SoundManager.instance.SetVolume( 1f );
		}
		else
		{
			PlayerInfo.instance.soundFX = 0;
			SoundManager.instance.SetVolume( 0f );
		}
	}
	
	private void OnClickBack( GameObject go )
	{
		// Clicks are ignored while another view covers this panel.
		if( !uiMgr.IsTopView( viewType ) ) return;
		SoundManager.instance.Play( Sound.btn_cancel );
		uiMgr.HidePanel( viewType );


	}
	
	private void OnClickHowtoPlay( GameObject go )
	{
		if( !uiMgr.IsTopView( viewType ) ) return;

		SoundManager.instance.Play( Sound.btn_click );
		// Opens the how-to-play panel over this one, leaving settings open below it.
		UIMgr.instance.ShowPanel( UI_VIEW.HOWTO_PLAY, null, null );
	}
}
