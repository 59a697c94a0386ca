/*
 * Stores per-scene pre-spacedive snapshots plus two transition flags, with lookup by scene name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SpacediveData
{
  [UnityEngine.SerializeField] private List<SpacediveBeforeData> spacediveBeforeDatas = new List<SpacediveBeforeData>();
  public bool justEnterSpacedive;
  public bool justExitFromSpacedive;

  public void AddSpacediveBeforeData(SpacediveBeforeData data)
  {
    // Called for its side effect: it removes the first existing entry for the same scene, so
    // adding replaces that entry.
    this.GetSpacediveBeforeData(data.scene);
    this.spacediveBeforeDatas.Add(data);
  }

  public SpacediveBeforeData GetSpacediveBeforeData(string scene, bool remove = true)
  {
    for (int index = 0; index < this.spacediveBeforeDatas.Count; ++index)
    {
      SpacediveBeforeData spacediveBeforeData = this.spacediveBeforeDatas[index];
      if (spacediveBeforeData.scene == scene)
      {
        // By default a lookup also removes the entry; pass false to read it without removing.
        if (remove)
          this.spacediveBeforeDatas.RemoveAt(index);
        return spacediveBeforeData;
      }
    }
    return null;
  }
}
