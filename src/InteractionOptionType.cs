/*
 * Kinds of interaction an option can offer, with None meaning no interaction at all.
 */
using UnityEngine;

public enum InteractionOptionType
{
    None, SpaceDive, Talk, Item, Examine, Interact, Dive
}
