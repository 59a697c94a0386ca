/*
 * Int global variable asset, creatable from the GlobalVariable menu and backed by a Fungus
 * IntegerVariable component.
 */
using System;
using Fungus;
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalVariableInt", menuName = "GlobalVariable/Int")]
[VariableInfo("", "Integer")]
public class VariableIntScriptableObject : VariableBaseScriptableObject<int>
{
  public override Type VariableType => typeof (IntegerVariable);
}
