/*
 * The ruby shop list, which redraws the grid from StoreDatas' ruby items each time it is enabled,
 * like the gold and heart panels. It also owns two terms buttons: Awake hooks their clicks, and
 * Start shows them only when the language is Japanese. Each click plays the button sound and asks
 * LineManager to show the matching terms board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlShopRuby : MonoBehaviour 
{
	public UIButton btn_eBizRules;
	public UIButton btn_sikin;

	public UIScrollView		scrollView;
	public BoxGrid		listGrid;
	public List<StoreItemData>		itemDatas = new List<StoreItemData>();
	public List<System.Object>		itemDatas_obj = new List<System.Object>();
	
	// Use this for initialization
	void OnEnable () {
		StartCoroutine(_draw());
	}
	IEnumerator _draw (){
		yield return new WaitForSeconds(0.01f);
		clear();
		draw();
	}

	void Awake()
	{
		// Removing before adding keeps each handler registered at most once.
		UIEventListener.Get (btn_eBizRules.gameObject).onClick -= OnClick_eBizRules;
		UIEventListener.Get (btn_eBizRules.gameObject).onClick += OnClick_eBizRules;

		UIEventListener.Get (btn_sikin.gameObject).onClick -= OnClick_sikin;
		UIEventListener.Get (btn_sikin.gameObject).onClick += OnClick_sikin;
		
	}
	void Start () {
		// Both buttons are hidden first, so for every other language they stay off.
		btn_eBizRules.gameObject.SetActive(false);
		btn_sikin.gameObject.SetActive (false);
		if (LanguageManager.setLang == LanguageManager.LANG.JAPAN)
		{
			btn_eBizRules.gameObject.SetActive(true);
			btn_sikin.gameObject.SetActive (true);
		}
	}
	void Update () 
	{

	}
	void OnClick_eBizRules( GameObject go )
	{
		SoundManager.instance.Play (Sound.btn_click);
		LineManager.instance.ShowBoardTerms_eBizRules ();
	}	
	void OnClick_sikin( GameObject go )
	{
		SoundManager.instance.Play (Sound.btn_click);
		LineManager.instance.ShowBoardTerms_sikin ();
	}

	protected void refreshData()
	{
		itemDatas		= StoreDatas.instance.rubyItems;
	}



	public virtual void draw( bool isResetPos_p = true)
	{
		
		refreshData();
		// The items are copied into the object list because BoxGrid.setData is passed
		// System.Object items.
		itemDatas_obj.Clear();
		for( int i = 0; i < itemDatas.Count; i++ )
		{
			itemDatas_obj.Add( itemDatas[i] );
		}

		listGrid.setData( scrollView, itemDatas_obj,isResetPos_p);
	}
	public virtual void clear( bool isResetPos_p = true)
	{
		itemDatas_obj.Clear();
		listGrid.setData( scrollView, itemDatas_obj,isResetPos_p);
	}
}
