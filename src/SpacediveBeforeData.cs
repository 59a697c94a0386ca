/*
 * Snapshot of the player's scene, position, facing and target NPC, taken before a spacedive.
 */
using System;
using UnityEngine;

[Serializable]
public class SpacediveBeforeData
{
  public string scene;
  public Vector2 playerPositionBeforeSpacedive;
  public bool playerDirectionBeforeSpacediveIsLeft;
  public string targetSpacediveNpcName;
}
