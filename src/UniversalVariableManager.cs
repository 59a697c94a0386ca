/*
 * Holds named string variables that are registered with AddVariable and mirrored into the save
 * data's UniversalVariables list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UniversalVariableManager
{
    public static Dictionary<string, string> variables = new Dictionary<string, string>();

    public static void AddVariable(string key, string value)
    {
        // Dictionary.Add throws on a duplicate key, so each key can be registered only once.
        variables.Add(key, value);
    }

    public static void SetInitialValues()
    {
        // Saved values replace defaults only for keys already registered. The saved list is then
        // rebuilt from the dictionary, which drops saved keys that were not registered.
        foreach (var item in AsftuSaveManager.Instance.mainData.UniversalVariables)
        {
            if (variables.ContainsKey(item.Key))
            {
                variables[item.Key] = item.Value;
            }
        }
        AsftuSaveManager.Instance.mainData.UniversalVariables = new List<Fungus.StringVar>();
        foreach (var item in variables)
        {
            Fungus.StringVar saveVar = new Fungus.StringVar();
            saveVar.Key = item.Key;
            saveVar.Value = item.Value;

            AsftuSaveManager.Instance.mainData.UniversalVariables.Add(saveVar);
        }
    }

    public static void Reset()
    {
        GlobalFlowchart globalFlowChart = GlobalFlowchart.GetFlowchart();
        // Restores each saved entry to its flowchart start value as text; the dictionary itself is
        // not touched.
        foreach (var item in AsftuSaveManager.Instance.mainData.UniversalVariables)
        {
            Fungus.Variable variable = globalFlowChart.GetVariable(item.Key);
            item.Value = variable.GetStartValue().ToString();
        }
    }
}
