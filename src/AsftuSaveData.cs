/*
 * Holds serializable settings and progress that are shared across save slots: volumes, resolution
 * choice, language, key bindings, rumble, the last slot used, universal variable values and
 * unlocked achievements.
 */
using System;
using System.Collections.Generic;
using Fungus;
using UnityEngine;

[Serializable]
public class AsftuSaveData
{
  /// <summary>
  /// Set from SAVE_DATA_VERSION when the object is constructed; because it is an instance field
  /// rather than the static, each serialized copy carries its own number.
  /// </summary>
  public int saveDataVersion = AsftuSaveData.SAVE_DATA_VERSION;
  public static int SAVE_DATA_VERSION = 2;
  public string version;
  public int resolutionIndex = -1;
  public string activeLanguage;
  public float masterSoundVolume = 1f;
  public float masterMusicVolume = 1f;
  public string keyBindingData = "";
  public bool rumble = true;
  public int lastSaveSlotIndex;
  private List<StringVar> universalVariables = new List<StringVar>();
  private List<string> unlockedAchievements = new List<string>();

  public List<StringVar> UniversalVariables
  {
    // A null list is replaced with an empty one, so callers such as GlobalFlowchart.Reset can
    // iterate without checking for null.
    get
    {
      if (this.universalVariables == null)
        this.universalVariables = new List<StringVar>();
      return this.universalVariables;
    }
    set => this.universalVariables = value;
  }

  public List<string> UnlockedAchievements
  {
    get
    {
      if (this.unlockedAchievements == null)
        this.unlockedAchievements = new List<string>();
      return this.unlockedAchievements;
    }
    set => this.unlockedAchievements = value;
  }

  public void CheckVersion()
  {
  }
}
