/*
 * Static inventory over item assets loaded from Resources, with player state kept as item-name
 * lists in the current session data. currentItemList may hold duplicates and is the list that
 * adding and removing change. collectedItemList records each name once, and newItemList receives a
 * name the first time it is collected. Init must run before InitStartingItem or GetItem, since
 * both read items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class InventoryManager
{
    public const string RESOURCE_PATH = "Interaction/Item";
    public static InteractionItemObject[] items;

    public static void Init()
    {
        items = Resources.LoadAll<InteractionItemObject>(RESOURCE_PATH);
    }

    public static void InitStartingItem()
    {
        InteractionItemObject itemInfo;
        for (int i = 0; i < items.Length; i++)
        {
            itemInfo = items[i];
            // Adds each asset initialQuantity times, so a quantity of 3 gives three entries of its
            // name.
            for (int j = 0; j < itemInfo.initialQuantity; j++)
            {
                AddItem(itemInfo);
            }
        }
    }

    public static void AddItem(string name)
    {
        AsftuMainManager.CurrentSessionData.currentItemList.Add(name);
        if (!AsftuMainManager.CurrentSessionData.collectedItemList.Contains(name))
        {
            AsftuMainManager.CurrentSessionData.collectedItemList.Add(name);
            AsftuMainManager.CurrentSessionData.newItemList.Add(name);
        }
    }

    public static void AddItem(InteractionItemObject item)
    {
        if (item != null)
        {
            AddItem(item.name);
        }
    }

    public static void RemoveItem(int index)
    {
        AsftuMainManager.CurrentSessionData.currentItemList.RemoveAt(index);
    }

    public static void RemoveItem(InteractionItemObject item)
    {
        if (item != null)
        {
            // List.Remove takes out only the first matching entry, which is one unit of a stacked
            // item.
            AsftuMainManager.CurrentSessionData.currentItemList.Remove(item.name);
        }
    }

    public static void ResetInventory()
    {
        // Only the current list is replaced; the collected and new lists keep their contents.
        AsftuMainManager.CurrentSessionData.currentItemList = new List<string>();
    }

    public static InteractionItemObject GetItem(string name)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name == name)
            {
                return items[i];
            }
        }

        return null;
    }
}
