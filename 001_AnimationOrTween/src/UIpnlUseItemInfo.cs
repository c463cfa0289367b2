/*
 * Shows in-game item effects and an info bar. PlayAnimation turns on the item object chosen by
 * type and plays its Animation, and Update turns that object off once the animation stops. OnPopup
 * fills and opens the info bar. Hide plays the bar's closing clip before leaving event mode and
 * turning the panel off. SetAutoDisapper makes Update hide the panel after a set time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIpnlUseItemInfo : UIPnlView
{
	public GAME_INFO_TYPE type;
	public GameObject			goInfoBar;
	public GameObject			btninfoClose;
	public UISprite				imgInfoIcon;
	public UILabel				lblInfo;

	public UITexture			texLight;
	public UISprite				imgDimmed;

	public GameObject			goItemAddMove;
	public GameObject			goItemRecoveryBlock;
	public GameObject			goItemShuffle;
	public GameObject			goItemAddBomb;

	public GameObject			targetObj;
	public UISprite				imgItemIcon;

	public Animation currentAnimation;

	public bool _onInfoBar = false;
	bool _isAutoDisapper = false;
	float _durationTime = 0;
	float _timer = 0;


	public GameObject fxRotRefreshPrefab;

	protected override void Awake()
	{
		base.Awake();
		this.goInfoBar = this.transform.FindChild("goInfoBar").gameObject;
		lblInfo = goInfoBar.transform.FindChild("lblInfo").GetComponent<UILabel>();
		btninfoClose = goInfoBar.transform.FindChild("btnClose").gameObject;
		imgInfoIcon = goInfoBar.transform.FindChild("imgIcon").GetComponent<UISprite>();

		imgDimmed = this.transform.FindChild("imgDimmed").GetComponent<UISprite>();
		texLight = this.transform.FindChild("texLight").GetComponent<UITexture>();

		goItemAddMove = this.transform.FindChild("goItemAddMove").gameObject;
		goItemRecoveryBlock = this.transform.FindChild("goItemRecoveryBlock").gameObject;
		goItemShuffle = this.transform.FindChild("goItemShuffle").gameObject;
		goItemAddBomb = this.transform.FindChild("goItemAddBomb").gameObject;
	}


	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);

		this.gameObject.SetActive(true);
		InitValues();
	}
	
	public override void Hide()
	{
		base.Hide();

		// A coroutine cannot be started on an inactive object, so when the panel is already off,
		// only event mode is reset here.
		if( this.gameObject.activeSelf )
		{
			StartCoroutine( HideAnimation() );
		}
		else
		{
			GameMgr.instance.SetEventMode(false, false);

		}

	}
	
	IEnumerator HideAnimation()
	{
		if(_onInfoBar)
		{
			goInfoBar.animation.Play("inplay_goInfoBar03_ani");
			
			// Waits for the closing clip's own length, so the bar is hidden only after the clip
			// finishes.
			yield return new WaitForSeconds(goInfoBar.animation["inplay_goInfoBar03_ani"].length);
			
			goInfoBar.SetActive(false);
			_onInfoBar = false;
		}


		GameMgr.instance.SetEventMode(false, false);

		this.gameObject.SetActive(false);

		
	} 

	void InitValues()
	{
		// Each Show clears the auto-hide timer and closes the info bar, so settings from the
		// previous opening do not carry over.
		_isAutoDisapper = false;

		_onInfoBar = false;
		goInfoBar.SetActive(false);

		_durationTime = 0;
		_timer = 0;
	}

	void OnEnable()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{

		if(this._isAutoDisapper)
		{
			_timer += Time.deltaTime;
			
			// For example, after SetAutoDisapper(2) the panel is asked to hide on the first frame
			// where more than 2 seconds have built up.
			if(_timer > _durationTime)
			{
				UIMgr.instance.HidePanel(viewType);
			}
		}

		// Unity's implicit bool check treats a destroyed or null target as false.
		if(targetObj && IsEndAnimation())
		{
			targetObj.SetActive(false);
			targetObj = null;
			currentAnimation = null;
		}
	}

	public void SetAutoDisapper(float duration)
	{
		this._isAutoDisapper = true;

		this._durationTime = duration;
		_timer = 0;
	}


	public void SetImageIcon(string spriteName)
	{
		if(targetObj != null)
		{
			Transform t = targetObj.transform.FindChild("imgIcon");
			
			// Only an item object with an imgIcon child gets the sprite. Without a target, nothing
			// changes.
			if(t != null)
			{
				UISprite sprite = t.GetComponent<UISprite>();
				sprite.spriteName = spriteName;
			}

		}
	}


	public void OnPopup(string text, string iconSprite, UIEventListener.VoidDelegate OnClose)
	{
		SetInfo(text);

		if(iconSprite != null)
			SetInfoImage(iconSprite);
		else
			OffInfoImage();

		this._onInfoBar = true;
		// This assigns rather than adds, so the given close handler replaces any earlier one on
		// the close button.
		UIEventListener.Get(this.btninfoClose).onClick = OnClose;
		goInfoBar.SetActive(true);
		goInfoBar.animation.Play("inplay_goInfoBar01_ani");

	}

	public void SetInfoImage(string spriteName)
	{
		imgInfoIcon.gameObject.SetActive(true);
		imgInfoIcon.spriteName = spriteName;
	}
	
	public void OffInfoImage()
	{
		imgInfoIcon.gameObject.SetActive(false);
	}
	
	public void SetInfo(string info)
	{

		// The text goes to the target item's own info bar label when it has one, and to the
		// panel's bar when no target is set. If the target has no info bar, the text goes nowhere.
		if(targetObj != null)
		{
			Transform t = targetObj.transform.FindChild("goInfoBar");
			
			if(t != null)
			{
				UILabel lbl = t.FindChild("lblInfo").GetComponent<UILabel>();
				lbl.text = info;
			}
			
		}
		else
		{
			lblInfo.text = info;
		}



	}

	public void PlayAnimation()
	{
		this.targetObj = null;
		this.currentAnimation = null;

		// Types other than the four item types leave targetObj null, so nothing plays and Update
		// has nothing to watch.
		switch(type)
		{
		case GAME_INFO_TYPE.ITEM_ADD_MOVE:
			goItemAddMove.SetActive(true);
			this.targetObj = goItemAddMove;
			break;

		case GAME_INFO_TYPE.ITEM_RECOVERY_BLOCK:
			goItemRecoveryBlock.SetActive(true);
			this.targetObj = goItemRecoveryBlock;
			break;

		case GAME_INFO_TYPE.ITEM_SHUFFLE:
			goItemShuffle.SetActive(true);
			this.targetObj = goItemShuffle;
			break;

		case GAME_INFO_TYPE.ITEM_ADD_BOMB_COUNT:
			goItemAddBomb.SetActive(true);
			this.targetObj = goItemAddBomb;
			break;

			
		}

		if(targetObj != null)
		{
			currentAnimation = targetObj.GetComponent<Animation>();
			currentAnimation.Play();
		}
		

	}

	public bool IsEndAnimation()
	{
		if(this.currentAnimation == null)
			return true;

		return !this.currentAnimation.isPlaying;
	}

	void OnAnimationEvent(AniTrggerEvent eventKind)
	{
		// EndInfobarBeginAni moves the bar on to its second clip, and PlayRecoveryEffect spawns
		// the recovery particles.
		if(eventKind == AniTrggerEvent.EndInfobarBeginAni)
		{
			goInfoBar.animation.Play("inplay_goInfoBar02_ani");
		}
		else if(eventKind == AniTrggerEvent.PlayRecoveryEffect)
		{
			PlayRecoveryEffect();
		}
	}

	void PlayRecoveryEffect()
	{
		GameObject go = Util.CreateGameObject(null, this.fxRotRefreshPrefab);

		Transform spawnTr = goItemRecoveryBlock.transform.FindChild("fxSpawn");
		go.transform.position = spawnTr.position;
		// The modifier ties the particles' render order to the item icon sprite with FRONT, so the
		// effect is drawn relative to that sprite. The effect object is destroyed after 2 seconds.
		RenderQueueModifier modifier = go.AddComponent<RenderQueueModifier>();
		modifier.m_target = goItemRecoveryBlock.transform.FindChild("imgIcon").GetComponent<UISprite>();
		modifier.m_type = RenderQueueModifier.RenderType.FRONT;		
		go.particleSystem.Play(true);
		Destroy(go,2.0f);	
	}
}
