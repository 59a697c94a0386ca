/*
 * Fungus command that hands its assigned collectible item to CollectibleManager, which skips null
 * and already-owned items, then continues at once.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("", "AddCollectible", "AddCollectible")]
public class AddCollectible : Command
{
    public CollectibleItem collectibleItem;

    public override void OnEnter()
    {
        CollectibleManager.AddCollectible(collectibleItem);

        Continue();
    }

}
