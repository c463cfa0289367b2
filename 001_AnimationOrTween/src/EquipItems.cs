/*
 * On Start, turns each item ID into a randomly rolled game item and equips it on this object's
 * InvEquipment, adding that component if absent, then removes this script.
 */
using UnityEngine;

/// <summary>
/// Simple script that automatically equips the specified items on Start().
/// </summary>
[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    void Start()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            InvEquipment eq = GetComponent<InvEquipment>();
            if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

            // Random.Range with int bounds excludes the maximum, so quality is cast from 0 through
            // 11.
            int qualityThreshold = 12;

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int id = itemIDs[i];
                InvBaseItem bi = InvDatabase.FindByID(id);

                if (bi != null)
                {
                    InvGameItem item = new InvGameItem(id, bi);
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityThreshold);
                    item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
                    eq.Equip(item);
                }
                else Debug.LogWarning("Can't resolve the item ID of " + id);
            }
        }

        // Runs even when itemIDs is null or empty, so the script removes itself after its first
        // Start in every case.
        Destroy(this);
    }
}
