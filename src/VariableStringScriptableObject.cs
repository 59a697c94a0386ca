/*
 * String global variable asset, creatable from the GlobalVariable menu and backed by a Fungus
 * StringVariable component.
 */
using System;
using Fungus;
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalVariableString", menuName = "GlobalVariable/String")]
[VariableInfo("", "String")]
public class VariableStringScriptableObject : VariableBaseScriptableObject<string>
{
  public override Type VariableType => typeof (StringVariable);
}
