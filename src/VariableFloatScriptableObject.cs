/*
 * Float global variable asset, creatable from the GlobalVariable menu and backed by a Fungus
 * FloatVariable component.
 */
using System;
using Fungus;
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalVariableFloat", menuName = "GlobalVariable/Float")]
[VariableInfo("", "Float")]
public class VariableFloatScriptableObject : VariableBaseScriptableObject<float>
{
  public override Type VariableType => typeof (FloatVariable);
}
