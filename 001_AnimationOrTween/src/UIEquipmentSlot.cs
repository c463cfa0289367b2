using UnityEngine;

/// <summary>
/// This script can be attached to equipment icons. It's used by the 'UIInventory'.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
    /// <summary>
    /// With no equipment the slot shows nothing, and Replace hands the item straight back, so the
    /// caller keeps it.
    /// </summary>
    public InvEquipment equipment;

    /// <summary>
    /// To which equipment slot this script belongs.
    /// </summary>

    public InvBaseItem.Slot slot;

    /// <summary>
    /// Item in the specified equipment slot.
    /// </summary>

    protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

    /// <summary>
    /// Convenience method: try to equip the specified item.
    /// Returns the item that was replaced.
    /// </summary>

    protected override InvGameItem Replace(InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
