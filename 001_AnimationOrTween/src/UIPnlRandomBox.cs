/*
 * Shows store items in a BoxGrid inside a scroll view; Start calls draw, which rebuilds itemDatas
 * and passes it to listGrid.setData.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPnlRandomBox : MonoBehaviour
{
	public UIScrollView scrollView;
	public BoxGrid listGrid;

	public List<StoreItemData> itemDatas = new List<StoreItemData>();
	public List<object> itemDatas_obj = new List<object>();
	
	void OnEnable()
	{
	}
	
	// Use this for initialization
	void Start()
	{
		draw();
	}

	// Update is called once per frame
	void Update()
	{
	
	}
	
	protected void refreshData()
	{
		itemDatas.Clear();
	}

	/// <summary>
	/// refreshData only clears itemDatas, so the grid receives an empty list; isResetPos_p is
	/// passed through to setData.
	/// </summary>
	public virtual void draw(bool isResetPos_p = true)
	{
		refreshData();
		
		itemDatas_obj.Clear();
		for (int i = 0; i < itemDatas.Count; ++i)
		{
			itemDatas_obj.Add(itemDatas[i]);
		}
		
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
	public virtual void clear(bool isResetPos_p = true)
	{
		itemDatas_obj.Clear();
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
}
