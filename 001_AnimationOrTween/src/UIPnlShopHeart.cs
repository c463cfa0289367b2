/*
 * The heart shop list. On every enable it waits briefly, empties the grid and redraws it from
 * StoreDatas' heart items, copied into an object list for BoxGrid.setData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlShopHeart : MonoBehaviour 
{
	public UIScrollView		scrollView;
	public BoxGrid		listGrid;
	public List<StoreItemData>		itemDatas = new List<StoreItemData>();
	public List<System.Object>		itemDatas_obj = new List<System.Object>();

	// Use this for initialization
	void OnEnable () {
		StartCoroutine(_draw());
	}
	IEnumerator _draw (){
		// The short wait moves the redraw past OnEnable, and clear runs before draw so the grid is
		// reset first.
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
		itemDatas		= StoreDatas.instance.heartItems;
	}

	public virtual void draw( bool isResetPos_p = true)
	{

		refreshData();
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
