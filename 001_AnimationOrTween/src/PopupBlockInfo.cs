/*
 * Shows an info popup whose title, description and icon are filled through SetInfos. Show raises
 * the shared back screen and turns the panel on. The back button closes the panel through the UI
 * manager, but only while this panel is the top view. SetInGameEvent puts the game into event mode
 * and flags the panel, so that Hide later turns event mode off and drops the back screen.
 */
using UnityEngine;
using System.Collections.Generic;
public class PopupBlockInfo : UIPnlView
{
	
	public GameObject btnBack;
	public UISprite imgIcon;
	public UILabel lblTitle;
	public UILabel lblDescription;

	/// <summary>
	/// Set only by SetInGameEvent and cleared in Hide, so the event-mode reset in Hide runs once
	/// for each SetInGameEvent call.
	/// </summary>
	bool _inGameEvent = false;
	
	protected override void Awake()
	{
		base.Awake();
		
		btnBack = this.transform.FindChild("btnBack").gameObject;

		Transform goTitle = this.transform.FindChild("goTitle");
		lblTitle = goTitle.FindChild("lblTitle").GetComponent<UILabel>();
		imgIcon = this.transform.FindChild("imgIcon").GetComponent<UISprite>();
		lblDescription = this.transform.FindChild("lblDescription").GetComponent<UILabel>();
		
		// Removing the handler before adding it keeps OnBack registered once, even if Awake runs
		// again on the same listener.
		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;

	}
	// Use this for initialization
	void Start () {
		
	}

	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		uiMgr.OnBackScreen();

		this.gameObject.SetActive(true);
		
	}



	public override void Hide()
	{
		base.Hide();
		OffPnlView();

		if(_inGameEvent)
		{
			GameMgr.instance.SetEventMode(false, false);
			uiMgr.OffBackScreen(true);
			_inGameEvent = false;
		}

	} 
	
	void OnEnable()
	{
	}


	
	// Update is called once per frame
	void Update () 
	{
		
	}

	
	public void SetInfos(string title, string description, string spriteName)
	{
		// ToString on a string returns the same text but throws on null, so title and description
		// must not be null.
		lblTitle.text = title.ToString();
		lblDescription.text = description.ToString();
		imgIcon.spriteName = spriteName;

	}

	public void SetInGameEvent()
	{
		this._inGameEvent = true;

		GameMgr.instance.SetEventMode(true, false);
	}


	public void OnBack(GameObject go)
	{


		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_cancel);
		this.uiMgr.HidePanel(this.viewType);

	}


}
