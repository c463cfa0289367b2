// Stand-ins for the classes of NGUI's inventory example (InvBaseItem, InvGameItem, InvDatabase,
// InvEquipment, UIItemSlot) that the example scripts EquipItems, EquipRandomItem and
// UIEquipmentSlot use.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	InvBaseItem mBaseItem;

	/// <summary>
	/// This stub ignores the id argument, so baseItem is only the bi passed in; NGUI's InvGameItem
	/// keeps the id as the base item's id.
	/// </summary>
	public InvGameItem (int id, InvBaseItem bi) { mBaseItem = bi; }

	public InvBaseItem baseItem { get { return mBaseItem; } }
}

public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();

	/// <summary>The active databases.</summary>
	static public InvDatabase[] list { get { return mList.ToArray(); } }

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable () { mList.Add(this); }
	void OnDisable () { mList.Remove(this); }

	static public InvBaseItem FindByID (int id)
	{
		foreach (InvDatabase db in mList)
			foreach (InvBaseItem item in db.items)
				if (item.id16 == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];

	/// <summary>Equips the item in its slot; returns the item it replaced.</summary>
	public InvGameItem Equip (InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item)
	{
		int i = (int)slot - 1;
		if (i < 0 || i >= mItems.Length) return item;
		InvGameItem prev = mItems[i];
		mItems[i] = item;
		return prev;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot)
	{
		int i = (int)slot - 1;
		return (i < 0 || i >= mItems.Length) ? null : mItems[i];
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace (InvGameItem item);
}
