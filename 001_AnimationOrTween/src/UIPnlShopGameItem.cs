/*
 * Lists store items from StoreDatas.instance in a BoxGrid; each enable starts a coroutine that
 * waits 0.01 s, clears the grid and draws it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlShopGameItem : MonoBehaviour
{
	public UIScrollView scrollView;
	public BoxGrid listGrid;

	public List<StoreItemData> itemDatas = new List<StoreItemData>();
	public List<object> itemDatas_obj = new List<object>();
	
	void OnEnable()
	{
		StartCoroutine(_draw());
	}
	
	IEnumerator _draw()
	{		
		yield return new WaitForSeconds(0.01f);
		clear();
		draw();
	}
	
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	
	}
	
	/// <summary>
	/// Follows the order of itemDisplayList and skips keys for which GetStoreItem returns null.
	/// </summary>
	protected void refreshData()
	{
		itemDatas.Clear();
		for (int i = 0; i < StoreDatas.instance.itemDisplayList.Count; i++)
		{
			string key = StoreDatas.instance.itemDisplayList[i];
			StoreItemData itemData = StoreDatas.instance.GetStoreItem(key);
			if (itemData != null)
			{
				itemDatas.Add(itemData);
			}			
		}
	}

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
	/// <summary>
	/// Sends an empty list so the grid shows no items.
	/// </summary>
	public virtual void clear(bool isResetPos_p = true)
	{
		itemDatas_obj.Clear();
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
}
