/*
 * Displays the player's paid and free amounts of three kinds of goods. Awake subscribes to the
 * GOODS_INFO message. Show animates the panel in and asks the server for goods info. The labels
 * are filled only when the reply arrives through Noti_GoodsInfo, so until then they keep their
 * earlier values. Hide plays the reverse scale animation before turning the panel off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PopupCoinInfo : UIPnlView
{
	
	public UIButton btnBack;
	
	public UILabel lblRuby;
	public UILabel lblFreeRuby;
	public UILabel lblGold;
	public UILabel lblFreeGold;
	public UILabel lblHeart;
	public UILabel lblFreeHeart;
	
	protected override void Awake()
	{
		base.Awake();
		// The subscription is made once in Awake, so every GOODS_INFO broadcast updates the
		// labels, even while the panel is hidden.
		Messenger.AddListener<ToC_GOODS_INFO>("GOODS_INFO", Noti_GoodsInfo);
		
		UIEventListener.Get(btnBack.gameObject).onClick -= OnClickBack;
		UIEventListener.Get(btnBack.gameObject).onClick += OnClickBack;
	}
	
	void Noti_GoodsInfo(ToC_GOODS_INFO data)
	{
		// Each value goes through Util.GetCommaScore. The paid amount goes on the first label of
		// each pair and the free amount on the second.
		lblRuby.text = Util.GetCommaScore(data.paidRuby);
		lblFreeRuby.text = Util.GetCommaScore(data.freeRuby);
		
		lblGold.text = Util.GetCommaScore(data.paidGold);
		lblFreeGold.text = Util.GetCommaScore(data.freeGold);
		
		lblHeart.text = Util.GetCommaScore(data.paidLife);
		lblFreeHeart.text = Util.GetCommaScore(data.freeLife);
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		
		// Starting from initScale lets ShowAnimation tween up to normalScale over 0.5 seconds with
		// an ease-out-back overshoot.
		this.transform.localScale = this.uiMgr.initScale;
		uiMgr.OnBackScreen();
		
		this.gameObject.SetActive(true);
		StartCoroutine(this.ShowAnimation());
		
		LormevexServer.instance.SendGoodsInfo();
		
		SetInfos();
		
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
		
		StartCoroutine(this.HideAnimation());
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
	
	
	
	public void SetInfos()
	{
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
		
		// Clicks are ignored while another view sits above this one.
		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_cancel);
		this.uiMgr.HidePanel(this.viewType);
		PopupManager.instance.OnClosePopup(string.Empty);
	}
	

}
