/*
 * Clears the whole inventory through the inventory manager's reset and continues the block at
 * once.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("Inventory", "RemoveAllItemFromInventory", "RemoveAllItemFromInventory")]
public class RemoveAllItemFromInventory : Command
{
    public override void OnEnter()
    {
        InventoryManager.ResetInventory();
        Continue();
    }
}
