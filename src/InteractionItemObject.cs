using UnityEngine;

[CreateAssetMenu(fileName = "New InteractionItemObject", menuName = "InteractionItemObject", order = 51)]
public class InteractionItemObject : InteractionObject
{
    /// <summary>
    /// The item's description; only declared here, nothing shown reads it.
    /// </summary>
    public string desc;
    public int initialQuantity;
}
