/*
 * Untyped base for global variable assets. It lets GlobalFlowchart create and initialize a Fungus
 * component for each asset without knowing the value type.
 */
using System;
using Fungus;
using UnityEngine;

public abstract class VariableScriptableObject : ScriptableObject
{
  [HideInInspector]
  [SerializeField]
  private string key;
  [SerializeField]
  private bool isUniversal;
  [SerializeField]
  protected bool isConst;
  [SerializeField]
  private string desc;

  public abstract void InitComponent(Variable variable);

  public abstract Type VariableType { get; }

  public string Key
  {
    get => this.key;
    set => this.key = value;
  }

  public bool IsUniversal => this.isUniversal;

  public bool IsConst => this.isConst;
}
