/*
 * Removes the assigned item from the inventory, resets the interaction menu's index unless that
 * flag is off, and continues; the summary shows the item's name or "none".
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("Inventory", "RemoveItemFromInventory", "RemoveItemFromInventory")]
public class RemoveItemFromInventory : Command
{
    [SerializeField] InteractionItemObject item;
    [SerializeField] bool playSound = true;
    [SerializeField] bool resetInteractionMenuIndex = true;
    public override void OnEnter()
    {
        InventoryManager.RemoveItem(item);
        if(resetInteractionMenuIndex)
        {
            InteractionMenu.Instance.ResetIndex();
        }
        Continue();
    }

    public override string GetSummary()
    {
        if (item == null)
        {
            return "none";
        }
        return item.name;
    }
}
