/*
 * The gold shop list. Each time the panel is enabled, it waits briefly, clears the grid, then
 * copies StoreDatas' gold items into an object list and hands that list to the BoxGrid along with
 * the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlShopGold : MonoBehaviour 
{
	public UIShopItem[] shopItems;
	public UIScrollView		scrollView;
	public BoxGrid			listGrid;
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

	void Start () {
	
	}
	void Update () {
	
	}

	protected void refreshData()
	{
		itemDatas		= StoreDatas.instance.goldItems;		
	}

	public virtual void draw( bool isResetPos_p = true)
	{

		refreshData();
		// The object list is rebuilt on each draw because setData is passed a list of
		// System.Object.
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
