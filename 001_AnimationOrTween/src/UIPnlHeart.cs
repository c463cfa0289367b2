/*
 * Lists the player's friends in a scrolling grid, sorted by stage, on a panel that scales in and
 * out. Show resets the scale and activates the panel, then picks a title sprite from UIMgr's
 * requestMailType. It starts two coroutines: ShowAnimation grows the panel and freezes time during
 * play, and _draw waits briefly and rebuilds the grid through clear and then draw. Hide either
 * closes at once as a popup or runs HideAnimation, which unfreezes time before shrinking. draw
 * pulls the friend IDs through refreshData and hands them to listGrid as objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using lormevex;

public class UIPnlHeart : UIPnlView
{
	public UnityEngine.GameObject btnBack;

	public UISprite imgTitle;
	private PlayerInfo _playerInfo;
	public GameObject pnlEmpty;
	public UILabel lblEmpty;

	
	
	/// <summary>
	/// Set in Show when dataStr is exactly "usePopup"; it decides which close path Hide takes.
	/// </summary>
	bool _usePopup;

	public UIScrollView scrollView;
	public BoxGrid listGrid;
	public System.Collections.Generic.List<string> itemDatas = new System.Collections.Generic.List<string> ();
	public System.Collections.Generic.List<object> itemDatas_obj = new System.Collections.Generic.List<object> ();
	
	protected override void Awake()
	{
		base.Awake ();
		
		btnBack = transform.FindChild ("btnBack").gameObject;
		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;



	}

	void OnEnable() {
		
	}
	
	IEnumerator _draw()
	{
		yield return new WaitForSeconds (0.01f);
		// The grid is emptied before it is refilled, so setData starts from a fresh list. This
		// runs after Show has already hidden pnlEmpty.
		clear (true);
		draw (true);
	}
	
	
	void Start () {
		if(_playerInfo == null){
			_playerInfo  = PlayerInfo.instance; 
		}
		lblEmpty.text = TextDatas.GetText(1050080);

	}
	
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show (dataStr, options);
		
		transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen();
		gameObject.SetActive(true);
		
		if (!string.IsNullOrEmpty(dataStr) && dataStr.Equals("usePopup")){
			_usePopup = true;
		} else {
			_usePopup = false;
		}
		
		StartCoroutine (ShowAnimation());
		StartCoroutine (_draw());
		// Hidden here right away; _draw runs later, and refreshData turns it back on when there
		// are no friends.
		pnlEmpty.gameObject.SetActive(false);
		// Any other value leaves the sprite from the previous showing.
		if(UIMgr.instance.requestMailType == "SentLife")
		{
			imgTitle.spriteName = "Text_sendheart";

		}
		else if(UIMgr.instance.requestMailType == "ReqLife")
		{
			imgTitle.spriteName = "text_request";
		}
		else if(UIMgr.instance.requestMailType == "ReqTicket")
		{
			imgTitle.spriteName = "text_request";
		}

		imgTitle.MakePixelPerfect ();



		


	}
	
	
	IEnumerator ShowAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.5f);
		
		if (SceneManager.instance.state == SCENE_STATE.PLAY){
			// Time is frozen only after the 0.5 s wait because WaitForSeconds counts scaled time
			// and would never finish at timeScale 0.
			Time.timeScale = 0;
		}
	}
	
	public override void Hide()
	{
		base.Hide();
		if (_usePopup){
			if (SceneManager.instance.state == SCENE_STATE.PLAY){
				Time.timeScale = 1;
			}
			PopupManager.instance.OnClosePopup ("back");
			OffPnlView();
		} else {
			StartCoroutine (HideAnimation());
			
		}
		
	}
	
	IEnumerator HideAnimation()
	{
		// Time is restored before waiting for the same reason; with timeScale still 0 the wait
		// below would not elapse.
		if (SceneManager.instance.state == SCENE_STATE.PLAY){
			Time.timeScale = 1;
		}
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		
		yield return new WaitForSeconds(0.5f);
		OffPnlView();
	}

	void Update()
	{	

	}
	
	public void OnClickItemTab()
	{
		Debug.Log("test OnClickItemTab ");
	}
	
	public void OnClickGoldTab()
	{
		Debug.Log("test OnClickGoldTab ");
	}
	
	public void OnClickHeartTab()
	{
		Debug.Log("test OnClickHeartTab ");
	}
	
	public void OnClickRandomBoxTab()
	{
		Debug.Log("test OnClickRandomBoxTab ");
	}
	

	void OnBack(GameObject go)
	{
		// Clicks are ignored while another view is on top.
		if(!uiMgr.IsTopView(this.viewType)) return;
	
		
		SoundManager.instance.Play(Sound.btn_click);

		 uiMgr.HidePanel(UI_VIEW.HEART);
	}

	protected void refreshData()
	{
		itemDatas.Clear ();
		List<GameUser> listdata =GameData.appFriends.Values.ToList();
		// Sorts by stageNumber in descending order: stages 12, 40 and 7 become 40, 12, 7.
		listdata.Sort((g0, g1) => g1.stageNumber.CompareTo( g0.stageNumber));
		foreach (var data in listdata) {

			itemDatas.Add (data.userID);
		}

		if(itemDatas.Count == 0){
			pnlEmpty.gameObject.SetActive(true);
		}
	}
	
	public virtual void draw(bool isResetPos_p = true)
	{
		refreshData ();
		itemDatas_obj.Clear ();
		// setData takes a List<object>, so the string IDs are copied across.
		for (int ii = 0; ii < itemDatas.Count; ++ii)
			itemDatas_obj.Add (itemDatas [ii]);
		
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
	
	public virtual void clear(bool isResetPos_p = true)
	{
		itemDatas_obj.Clear ();
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
	

}
