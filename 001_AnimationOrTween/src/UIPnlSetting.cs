/*
 * Runs the settings panel. Show resets the panel to the manager's initial scale, turns on the back
 * screen, activates it, tweens it up to normal scale and fills every control from stored player
 * and game data. Hide tweens it back down, and after the same 0.5 s deactivates it through
 * OffPnlView and then reports a changed social toggle to the server. The sound toggles take effect
 * at once, while the social flag is only sent on CheckSettingChange. Each button handler does
 * nothing unless this panel is the top view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlSetting : UIPnlView
{

	public GameObject btnBack;

	public UISprite imgTitle;

	public UIButton btnLanguage;
	public UISprite imgLanguage;
	public UILabel lblLanguage;
	public UIButton btnCoupon;

	public UIButton btnHowToplay;
	public UIButton btnNotice;
	public UIButton btnHelp;

	public UIToggle chkLineMessage;

	public UIToggle chkSoundBGM;
	public UIToggle chkSoundFX;

	public UIButton btnCoinInfo;

	public UILabel lblTextSoundBGM;
	public UILabel lblTextSoundFX;

	public UILabel lblTextLineMessage;

	//=========================================
	protected override void Awake()
	{
		base.Awake();

		// Removing the handler before adding it leaves exactly one subscription, even if Awake
		// runs again on the same listener.
		UIEventListener.Get(btnBack).onClick -= OnClickBack;
		UIEventListener.Get(btnBack).onClick += OnClickBack;

		UIEventListener.Get(btnLanguage.gameObject).onClick -= OnClickLanguage;
		UIEventListener.Get(btnLanguage.gameObject).onClick += OnClickLanguage;
		UIEventListener.Get(btnNotice.gameObject).onClick -= OnClickNotice;
		UIEventListener.Get(btnNotice.gameObject).onClick += OnClickNotice;

		UIEventListener.Get(btnHelp.gameObject).onClick -= OnClickHelp;
		UIEventListener.Get(btnHelp.gameObject).onClick += OnClickHelp;

		UIEventListener.Get(btnCoinInfo.gameObject).onClick -= OnClickCoinInfo;
		UIEventListener.Get(btnCoinInfo.gameObject).onClick += OnClickCoinInfo;

		UIEventListener.Get(btnHowToplay.gameObject).onClick -= OnClickHowtoPlay;
		UIEventListener.Get(btnHowToplay.gameObject).onClick += OnClickHowtoPlay;

		UIEventListener.Get(btnCoupon.gameObject).onClick -= OnClickCoupon;
		UIEventListener.Get(btnCoupon.gameObject).onClick += OnClickCoupon;
	}

	private void OnEnable()
	{

	}

	void Start()
	{
	}

	void Update()
	{

	}

	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		// The scale is reset before activation so that the show tween always starts from the
		// initial scale and not from whatever the last hide left behind.
		this.transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen();
		this.gameObject.SetActive(true);

		// StartCoroutine cannot run on an inactive GameObject, so SetActive(true) must come first.
		StartCoroutine(ShowAnimation());

		// Controls are filled while the scale tween is still playing.
		SetInfo();
	}

	IEnumerator ShowAnimation()
	{
		iTween.ScaleTo(this.gameObject, iTween.Hash( "scale", uiMgr.normalScale,
													 "time", 0.5f,
													 "easetype", iTween.EaseType.easeOutBack ) );
		yield return new WaitForSeconds(0.5f);
	}

	public override void Hide()
	{
		base.Hide();
		// The base Hide does nothing, so the panel stays active and visible until HideAnimation
		// finishes its 0.5 s shrink.
		StartCoroutine(HideAnimation());
	}

	IEnumerator HideAnimation()
	{
		iTween.ScaleTo(this.gameObject, iTween.Hash( "scale", uiMgr.initScale,
													 "time", 0.5f,
													 "easetype", iTween.EaseType.easeInBack ) );
		// The wait matches the tween time, so the panel is only deactivated (depth restored, back
		// screen off) once the shrink has finished.
		yield return new WaitForSeconds(0.5f);
		OffPnlView();
		CheckSettingChange();
	}

	void SetInfo()
	{
		// Resizes the title sprite to its native pixel size.
		imgTitle.MakePixelPerfect();

		lblTextSoundBGM.text = TextDatas.GetText(1000094);
		lblTextSoundFX.text = TextDatas.GetText(1000095);
		lblTextLineMessage.text = TextDatas.GetText(1000096);

		SetLanguage();

		// Nothing in this class turns the coupon button back on, so once it is hidden it stays
		// hidden.
		if (GameData.couponUserFlag == false)
		{
			btnCoupon.gameObject.SetActive(false);
		}

		// A stored social flag of 1 shows the toggle as checked. Any other value shows it
		// unchecked.
		if (GameData.localUser.socialFlag == 1)
		{
			chkLineMessage.value = true;
		}
		else
		{
			chkLineMessage.value = false;
		}

		// A stored value of 0 means off. Any other value, such as 1, shows the toggle on.
		if (PlayerInfo.instance.soundBGM == 0)
		{
			chkSoundBGM.value = false;
		}
		else
		{
			chkSoundBGM.value = true;
		}

		if (PlayerInfo.instance.soundFX == 0)
		{
			chkSoundFX.value = false;
		}
		else
		{
			chkSoundFX.value = true;
		}

		// The button is hidden first, so every language except JAPAN leaves it hidden.
		btnCoinInfo.gameObject.SetActive(false);
		if (LanguageManager.setLang == LanguageManager.LANG.JAPAN)
		{
			btnCoinInfo.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Sends only when the toggle differs from the stored flag: stored 1 with toggle off sends 0,
	/// and stored 0 with toggle on sends 1. A stored value other than 0 or 1 sends nothing. The
	/// stored flag is not changed here.
	/// </summary>
	void CheckSettingChange()
	{

		if (GameData.localUser.socialFlag == 1)
		{
			if (chkLineMessage.value == false)
			{
				LormevexServer.instance.SendSocialFlag(0);
			}
		}
		else if (GameData.localUser.socialFlag == 0)
		{
			if (chkLineMessage.value == true)
			{
				LormevexServer.instance.SendSocialFlag(1);
			}
		}
	}

	/// <summary>
	/// Writes 1 or 0 into PlayerInfo and applies the same value as the music volume at once. It is
	/// not subscribed in Awake.
	/// </summary>
	public void OnClickSoundBGM()
	{
		if (chkSoundBGM.value == true)
		{
			PlayerInfo.instance.soundBGM = 1;
			SoundManager.instance.SetBGMVolume(1);
		}
		else
		{
			PlayerInfo.instance.soundBGM = 0;
			SoundManager.instance.SetBGMVolume(0);
		}
	}

	/// <summary>
	/// Same rule as the music toggle, but it sets the effects volume through SetVolume.
	/// </summary>
	public void OnClickSoundFX()
	{
		if (chkSoundFX.value == true)
		{
			PlayerInfo.instance.soundFX = 1;
			SoundManager.instance.SetVolume(1);
		}
		else
		{
			PlayerInfo.instance.soundFX = 0;
			SoundManager.instance.SetVolume(0);
		}
	}

	public void OnClickLineMessage()
	{
		CheckSettingChange();
	}

	/// <summary>
	/// Maps the four known languages to a flag sprite and a two-letter label. Any other language
	/// leaves the previous sprite and text unchanged.
	/// </summary>
	void SetLanguage()
	{
		if (LanguageManager.setLang == LanguageManager.LANG.ENGLISH)
		{
			imgLanguage.spriteName = "langguage_eng";
			lblLanguage.text = "EN";
		}
		else if (LanguageManager.setLang == LanguageManager.LANG.JAPAN)
		{
			imgLanguage.spriteName = "langguage_jpn";
			lblLanguage.text = "JP";
		}
		else if (LanguageManager.setLang == LanguageManager.LANG.TAIWAN)
		{
			imgLanguage.spriteName = "langguage_tiw";
			lblLanguage.text = "TW";
		}
		else if (LanguageManager.setLang == LanguageManager.LANG.THAILAND)
		{
			imgLanguage.spriteName = "langguage_tha";
			lblLanguage.text = "TH";
		}

	}

	void OnClickBack(GameObject go)
	{
		// Clicks are ignored while another panel is stacked above this one.
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_cancel);
		uiMgr.HidePanel(UI_VIEW.SETTING) ;
	}

	void OnClickLanguage(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.POPUP_LANG_SETTING);
	}

	void OnClickNotice(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);

		LineManager.instance.ShowBoardNotice();
	}

	void OnClickHelp(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		LineManager.instance.ShowBoardHelp();
	}

	void OnClickCoinInfo(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		// Both text arguments are empty, so the popup relies on its own type strings.
		PopupManager.instance.OpenPopup("CoinInfo", "YesNo", string.Empty, string.Empty);

	}

	void OnClickHowtoPlay(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.HOWTO_PLAY);
	}

	void OnClickCoupon(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		uiMgr.ShowPanel(UI_VIEW.INPUT_COUPON);
	}
}
