/*
 * Fungus command that packs the configured scene name, NPC name, player position and facing into a
 * new SpacediveBeforeData record, adds it to the current session's spacedive data, then continues.
 */
using UnityEngine;

[Fungus.CommandInfo("Space Singleton", "AddSpacediveBeforeData", "AddSpacediveBeforeData")]
public class AddSpacediveBeforeData : Fungus.Command
{
    public string sceneName;
    public string npcName;
    public Vector2 playerPosition;
    public bool playerFlipX;

    public override void OnEnter()
    {
        var data = new SpacediveBeforeData();
        data.scene = sceneName;
        data.targetSpacediveNpcName = npcName;
        data.playerPositionBeforeSpacedive = playerPosition;
        // playerFlipX is stored as the facing-left flag, so true means the player faced left.
        data.playerDirectionBeforeSpacediveIsLeft = playerFlipX;
        AsftuMainManager.CurrentSessionData.spacediveData.AddSpacediveBeforeData(data);
        Continue();
    }
}
