/*
 * Sprite asset for one interaction option; the menu reads its icon.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New InteractionObject", menuName = "InteractionObject", order = 51)]
public class InteractionObject : ScriptableObject
{
    public Sprite icon;
    public Sprite bigIcon;
}
