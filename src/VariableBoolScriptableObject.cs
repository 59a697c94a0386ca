/*
 * Bool global variable asset, creatable from the GlobalVariable menu and backed by a Fungus
 * BooleanVariable component.
 */
using System;
using Fungus;
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalVariableBool", menuName = "GlobalVariable/Bool")]
[VariableInfo("", "Bool")]
public class VariableBoolScriptableObject : VariableBaseScriptableObject<bool>
{
  public override Type VariableType => typeof (BooleanVariable);
}
