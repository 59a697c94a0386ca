/*
 * Unity PropertyAttribute that carries a set of variable types and an optional filter prefix for
 * whatever drawer reads it; the prefix defaults to empty.
 */
using System;
using UnityEngine;

public class VariableScriptableObjectPropertyAttribute : PropertyAttribute
{
  public System.Type[] VariableTypes { get; set; }

  public string FilterPrefix = "";

  public VariableScriptableObjectPropertyAttribute(params System.Type[] variableTypes) => this.VariableTypes = variableTypes;

  public VariableScriptableObjectPropertyAttribute(
    string filterPrefix,
    params System.Type[] variableTypes)
  {
    this.FilterPrefix = filterPrefix;
    this.VariableTypes = variableTypes;
  }
}
