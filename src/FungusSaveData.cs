/*
 * Pairs a save key with a Fungus SaveHistory and stamps the running Application.version when
 * constructed.
 */
using System;
using Fungus;
using UnityEngine;

[Serializable]
public class FungusSaveData
{
  [SerializeField] private string key;
  public string gameVersion;
  public SaveHistory saveHistory;

  public string Key => this.key;

  public FungusSaveData(string key)
  {
    this.key = key;
    this.gameVersion = Application.version;
  }
}
