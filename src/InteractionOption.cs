/*
 * One menu entry: its type, the name that builds its Fungus message and label key, and its icon
 * sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class InteractionOption
{
    public static string RESOURCE_PATH_ICON = "Interaction/";
    public static string RESOURCE_PATH_ITEM_ICON = "Interaction/Item/";

    public InteractionOptionType type;
    public string name;
    public Sprite icon;

    public InteractionOption(InteractionOptionType type, string name, Sprite icon)
    {
        this.type = type;
        this.name = name;
        this.icon = icon;
    }
}
