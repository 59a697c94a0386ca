/*
 * A Fungus command that adds the serialized item to the inventory, then plays an item-get sound
 * effect and shows an inventory notification when their flags are set, and lets the block continue
 * at once.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("Inventory", "AddItemToInventory", "AddItemToInventory")]
public class AddItemToInventory : Command
{
    [SerializeField] InteractionItemObject item;
    [SerializeField] bool playSound = true;
    [SerializeField] bool showNotification = true;
    public override void OnEnter()
    {
        InventoryManager.AddItem(item);
        if(playSound)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Item_Get_Short", 0);
        }
        // The notification's text is looked up under "Interaction/" plus the item name.
        if(showNotification)
        {
            NotificationManager.Instance.AddNotificationInventory(LocalizationManager.GetLocalizedValue("Interaction/" + item.name));
        }
        Continue();
    }

    /// <summary>
    /// Shows the item's name in the Fungus editor, or "none" while no item is assigned.
    /// </summary>
    public override string GetSummary()
    {
        if(item == null)
        {
            return "none";
        }
        return item.name;
    }
}
