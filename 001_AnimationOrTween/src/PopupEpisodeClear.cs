/*
 * Congratulates the player on finishing an episode. Show takes the stage number from dataStr,
 * works out the episode number and shows one of two buttons: Ok on OS versions below 6, Share
 * otherwise. Back and Ok close the popup and continue through OnCloseEpisodeClearPopup. Share
 * either leads a guest to log in or asks a yes/no question. Only a no answer continues the same
 * way; yes posts the episode to the timeline instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PopupEpisodeClear : UIPnlView
{
	
	public GameObject btnBack;
	public UIButton btnOk;
	public UIButton btnShare;
	public UILabel lblText;

	int stageNumber = 0;

	string itemCode = string.Empty;
	
	protected override void Awake()
	{
		base.Awake();

		
		UIEventListener.Get(btnBack).onClick -= OnClickBack;
		UIEventListener.Get(btnBack).onClick += OnClickBack;
		
		UIEventListener.Get(btnOk.gameObject).onClick -= OnClickOk;
		UIEventListener.Get(btnOk.gameObject).onClick += OnClickOk;
		
		UIEventListener.Get(btnShare.gameObject).onClick -= OnClickShare;
		UIEventListener.Get(btnShare.gameObject).onClick += OnClickShare;
	}
	// Use this for initialization
	void Start () {
		
	}

	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		
		this.transform.localScale = this.uiMgr.initScale;
		uiMgr.OnBackScreen();
		
		this.gameObject.SetActive(true);
		StartCoroutine(this.ShowAnimation());
		
		// dataStr must be an integer string, or int.Parse throws.
		stageNumber = int.Parse(dataStr);
		SetInfo();
		
	}
	
	IEnumerator ShowAnimation()
	{
		
		iTween.ScaleTo(
			this.gameObject,
			iTween.Hash(
			"scale", this.uiMgr.normalScale,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack
			)
			);
		
		yield return new WaitForSeconds(0.5f);
		
	}
	
	public override void Hide()
	{
		base.Hide();
		uiMgr.OffBackScreen(false);
		this.gameObject.SetActive(false);
	} 
	
	IEnumerator HideAnimation()
	{
		
		iTween.ScaleTo(
			this.gameObject,
			iTween.Hash(
			"scale", this.uiMgr.initScale,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInBack
			)
			);
		
		
		yield return new WaitForSeconds(0.5f);
		
		uiMgr.OffBackScreen(false);
		this.gameObject.SetActive(false);
	}
	
	void SetInfo()
	{
		// Both buttons start hidden, and exactly one is turned back on below.
		btnShare.gameObject.SetActive(false);
		btnOk.gameObject.SetActive(false);

		// Integer division by 15: stage 45 gives episode 3, and stage 44 gives episode 2.
		int episodeNum = stageNumber / 15;

		string text = TextDatas.GetText(1050070);
		text = text.Replace("{count}", episodeNum.ToString());
		text = text + "\n" + TextDatas.GetText(1050071);

		lblText.text = text;
		

		float version = Util.GetOsVersion();
		// A result of -1 falls to the share branch, as does any version of 6 or more. A version of
		// 5.1 shows only Ok.
		if(version != -1 && version < 6)
		{
			btnShare.gameObject.SetActive(false);
			btnOk.gameObject.SetActive(true);
		}
		else
		{
			btnShare.gameObject.SetActive(true);
			btnOk.gameObject.SetActive(false);
		}

	}


	
	void OnEnable()
	{
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void OnClickBack(GameObject go)
	{


		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_cancel);
		this.uiMgr.HidePanel(this.viewType);
		PopupManager.instance.OnClosePopup("back");

		OnCloseEpisodeClearPopup();
	}


	void OnCloseEpisodeClearPopup()
	{
		// Stage 90 opens the all-episodes clear panel instead of handing control back to
		// StageManager.
		if (this.stageNumber == 90) {
						UIMgr.instance.ShowPanel( UI_VIEW.POPUP_EPISODE_CLEAR_ALL, null, null);
				} else {
				StageManager.instacne.OnCloseEpisodeClearPopup ();
				}
	}

	public void OnClickOk(GameObject go)
	{


		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_click);
		this.uiMgr.HidePanel(this.viewType);
		PopupManager.instance.OnClosePopup("back");
		
		OnCloseEpisodeClearPopup();
	}

	public void OnClickShare(GameObject go)
	{


		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_click);
		this.uiMgr.HidePanel(this.viewType);
		PopupManager.instance.OnClosePopup(string.Empty);
		
		// For a guest login the flow stops here after the login prompt, so no timeline question is
		// asked.
		if(GameData.guestLogin)
		{
			LineManager.instance.LeadLineLogin();
			return;
		}
		
		string txt = string.Empty;
		
		// Each text part is added only if it exists. If both are missing, the popup body is empty.
		if(GameData.textDatas.ContainsKey("1100050"))
		{
			txt = GameData.textDatas["1100050"];
		}
		
		if(GameData.textDatas.ContainsKey("1100037"))
		{
			txt = txt + "\n" + GameData.textDatas["1100037"];
		}
		
		PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, txt , string.Empty, SendTimeLineNow);
	
	}
	
	void SendTimeLineNow(string btnResult)
	{
		
		// Any result other than "yes" continues as if the popup had been closed normally.
		if(btnResult == "yes")
		{
			int episodeNum = this.stageNumber / 15;
			Dictionary<string, string> options = new Dictionary<string, string>();
			
			options.Add("EPISODE", episodeNum.ToString());
			
			LormevexServer.instance.SendTimeLine(TIME_LINE_TYPE.TODAY, options);
		}
		else
		{
			OnCloseEpisodeClearPopup();
		}
		
	}
	
}
