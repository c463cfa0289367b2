/*
 * Binds one in-game item button to the player's stored item. InitObjects finds the button's child
 * widgets by name and hooks the click. SetItemData fills the icon and count and subscribes to the
 * buy and refresh messages. SetLock hides the contents behind a lock sprite. Update greys out the
 * bomb and rotten-block recovery items when they have nothing to act on, switching between the
 * Enable and Disable states. A click uses an owned item, offers a purchase when the count is zero,
 * or explains why a greyed item can't be used.
 */
using UnityEngine;

[System.Serializable]
public class InGameItemSlot
{
	public int slotIdx;
	
	public GameObject		btnGO;
	public UISprite			imgItemIcon;	
	public UILabel			lblItemNum;		
	
	public StoreItemData	itemData;
	
	private state	_state;
	private bool	_lock;
	/// <summary>
	/// Background sprite name captured by the first SetLock, so that SetItemData can put the
	/// original background back.
	/// </summary>
	private string	_bgSpriteName;
	
	private enum state
	{
		Enable,
		Disable,
	};
	
	public void InitObjects( Transform parent, int slotIdx )
	{
		this.slotIdx = slotIdx;
		// The button is found by appending slotIdx to btnItem_0, so slotIdx 3 finds btnItem_03 and
		// slotIdx 12 looks for btnItem_012.
		btnGO		 = parent.transform.FindChild( string.Format( "btnItem_0{0}", slotIdx ) ).gameObject;
		imgItemIcon	 = btnGO.transform.FindChild( "imgItem" ).GetComponent<UISprite>();
		lblItemNum	 = btnGO.transform.FindChild( "lblCount" ).GetComponent<UILabel>();
		
		// Removing the handler before adding it keeps a repeated InitObjects call from registering
		// OnClick twice.
		UIEventListener.Get( btnGO ).onClick -= OnClick;
		UIEventListener.Get( btnGO ).onClick += OnClick;
		
		// Every slot starts enabled, and only Update can move it to Disable.
		_state = state.Enable;
	}
	
	public void SetItemData( string itemCode )
	{
		// Undoes SetLock's background swap, but only while locked and only when a name was
		// captured.
		if( _lock && _bgSpriteName != null ) btnGO.transform.FindChild( "imgBG" ).GetComponent<UISprite>().spriteName = _bgSpriteName;
		_lock = false;
		
		// Re-shows the widgets that SetLock hid.
		btnGO.transform.FindChild( "imgCountBG" ).gameObject.SetActive( true );
		btnGO.transform.FindChild( "imgBG" ).gameObject.SetActive( true );
		imgItemIcon.gameObject.SetActive( true );
		
		StoreItemData item = StoreDatas.instance.GetMyStoreItemData( itemCode );
		
		// When the lookup returns null, itemData is still set to null, and the click and Update
		// paths then skip the slot.
		if (item != null) {			
			imgItemIcon.spriteName = ImageNameData.GetImage( item.itemCode );
			if( item.quentity > 0 )
			{
				lblItemNum.gameObject.SetActive( true );
				lblItemNum.text = item.quentity.ToString();
			}
			else
			{
				lblItemNum.gameObject.SetActive( true );
				lblItemNum.text = "+";
			}
		}
		// The field is assigned even when the lookup returned null, so a slot without data stays
		// inert.
		itemData = item;
		
		// The buy message may also play an effect, and both messages refresh the count label for a
		// matching code.
		Messenger.AddListener<string>( "BUY_ITEM_INGAME_USE", OnBuyItem );
		Messenger.AddListener<string>( "refrshItemNum", OnUseItem );		
	}
	
	public void SetLock()
	{
		// The background is captured only on the first lock, so a second SetLock can't save the
		// lock sprite over the original name.
		if( !_lock ) _bgSpriteName = btnGO.transform.FindChild( "imgBG" ).GetComponent<UISprite>().spriteName;
		_lock = true;
		// Swaps in the lock background and hides the count background, the icon and the count
		// label.
		btnGO.transform.FindChild( "imgBG" ).GetComponent<UISprite>().spriteName = "Inp_BtnItem00_lock";
		btnGO.transform.FindChild( "imgCountBG" ).gameObject.SetActive( false );
		imgItemIcon.gameObject.SetActive( false );
		lblItemNum.gameObject.SetActive( false );
	}
	
	private void OnClick( GameObject go )
	{
		GameMgr gm = GameMgr.instance;
	
		// Clicks do nothing unless the play view is on top, the slot is unlocked and has data, and
		// the game is in normal play, accepting moves, outside tutorial and event modes.
		if( !UIMgr.instance.IsTopView( UI_VIEW.PLAY ) || _lock || itemData == null ||
			gm.charaMgr.IsTutorialMode ||
			gm.playState != PLAY_STATE.PLAY ||
			!gm.checkedPossibleMove ||
			gm.IsEventMode() ){
			return;
		}
		
		if( _state == state.Enable )
		{
			//아이템이 있을 때
			if( itemData.quentity > 0 )
			{
				gm.skillMgr.UseInGameItem( itemData.itemCode );
				SoundManager.instance.Play( Sound.btn_click );
			}
			//아이템이 없을 때
			else
			{
				// Event mode is turned on while the purchase popup is up, and _onClickItem turns
				// it off when the popup returns a button.
				gm.SetEventMode( true, false );

				SoundManager.instance.Play( Sound.itemshop_popup );			
				if( itemData.type == "inGameItem" || itemData.type == "StartItem" )
				{
					PopupManager.instance.OpenPopup( "ItemSale", "YesNo", string.Empty, string.Empty, itemData.itemCode, _onClickItem );
				}
			}
		}
		else
		{
			// A disabled slot gives an explanation only for the two item codes that Update can
			// disable.
			if( itemData.itemCode == "I_Recovery_Rblocks" )
			{
				PopupManager.instance.OpenPopup( "Normal", "OK", string.Empty, TextDatas.GetText( TEXT_CATEGORY.Shop, 54 ), null );
			}
			else if( itemData.itemCode == "I_AddBomb" )
			{
				PopupManager.instance.OpenPopup( "Normal", "OK", string.Empty, TextDatas.GetText( TEXT_CATEGORY.Shop, 53 ), null );
			}
		}
	}
	
	private void _onClickItem( string buttonStr )
	{
		GameMgr.instance.SetEventMode( false, false );
	}
	
	private void OnUseItem( string itemCode )
	{
		if( itemData != null && itemData.itemCode == itemCode )
		{
			UpdateItemNum();
		}
	}
	
	private void UpdateItemNum()
	{
		// A count of 0 shows "+", matching the purchase offer that a click makes at zero.
		if (itemData.quentity > 0) {
			lblItemNum.text = itemData.quentity.ToString();
		} else {
			lblItemNum.text = "+";
		}
	}
	
	private void OnBuyItem( string itemCode )
	{
		if( itemData != null && itemData.itemCode == itemCode )
		{
			if( itemData.quentity > 0 )
			{
				// The buy effect is created under the icon only once, then found again among its
				// children and replayed on later purchases.
				ParticleSystem par = imgItemIcon.GetComponentInChildren<ParticleSystem>();
				if( par == null )
				{
					string effectPath = "Effect/InGameBG/fx_ui_item_buy";
					GameObject fx = Util.CreateGameObject( imgItemIcon.gameObject, effectPath, "fx_ui_item_buy" );
					RenderQueueModifier rm = fx.GetComponent<RenderQueueModifier>();
					rm.m_target = imgItemIcon;
					// FRONT with the icon as target draws the particles in front of the icon.
					rm.m_type = RenderQueueModifier.RenderType.FRONT;
					par = fx.GetComponent<ParticleSystem>();
				}
				par.Play( true );
			}
		}
		// Runs for every bought code, because OnUseItem does its own check for this slot's item.
		OnUseItem( itemCode );
	}

	public void Update( GameMgr gm )
	{
		if( _lock || itemData == null ) return;
		
		string itemCode = itemData.itemCode;
		
		// Bombs are greyed when IsAllMaxBombCount reports every bomb count at its maximum, and the
		// recovery item is greyed when no rotten obstacles remain. Other items keep their state.
		if( itemCode == "I_AddBomb" )
		{
			if( gm.IsAllMaxBombCount() )
			{
				Disable();
			}
			else
			{
				Enable();
			}
		}
		else if( itemCode == "I_Recovery_Rblocks" )
		{
			if( gm.GetObstacleTypeCount( OBSTACLE_TYPE.ROTTEN ) == 0 )
			{
				Disable();
			}
			else
			{
				Enable();
			}
		}
	}
	
	private void Enable()
	{
		// The state guard rewrites the colours only on a transition, not on every Update call.
		if( _state == state.Disable )
		{
			_state = state.Enable;
			
			// Tints every UIWidget under the button, including the icon and the count label.
			UIWidget[] allWidget = btnGO.GetComponentsInChildren<UIWidget>();
			for( int i = 0; i < allWidget.Length; i++ )
			{
				allWidget[i].color = Color.white;
			}
		}
	}
	
	private void Disable()
	{
		if( _state == state.Enable )
		{
			_state = state.Disable;
			
			UIWidget[] allWidget = btnGO.GetComponentsInChildren<UIWidget>();
			for( int i = 0; i < allWidget.Length; i++ )
			{
				allWidget[i].color = Color.gray;
			}
		}
	}
}
