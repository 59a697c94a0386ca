using UnityEngine;

[CreateAssetMenu(fileName = "New InteractionItemObject", menuName = "InteractionItemObject", order = 51)]
public class InteractionItemObject : InteractionObject
{
    /// <summary>
    /// Quantity the item starts with; only declared here, nothing shown reads it.
    /// </summary>
    public string desc;
    public int initialQuantity;
}
