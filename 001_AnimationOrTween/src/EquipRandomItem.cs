using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script that equips a new random item each time the object is clicked on.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
    public InvEquipment equipment;

    void OnClick ()
    {
        if (equipment == null) return;

        // Only the first database is drawn from, and the random list index is passed on as the
        // item ID.
        List<InvBaseItem> items = InvDatabase.list[0].items;
        
        if (items.Count == 0) return;

        int qualityThreshold = 12;
        int id = Random.Range(0, items.Count);
        InvBaseItem baseItem = items[id];
        InvGameItem item = new InvGameItem(id, baseItem);

			// Integer Random.Range excludes 12, giving qualities 0 to 11.
			item.quality = (InvGameItem.Quality)Random.Range(0, qualityThreshold);
        item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

        equipment.Equip(item);
    }
}
