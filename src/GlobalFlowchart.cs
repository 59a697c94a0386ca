/*
 * Provides one persistent Fungus flowchart that holds game-wide variables, a capped dialog log and
 * a list of once-only command ids. GetFlowchart lazily instantiates the prefab from Resources. The
 * prefab's Awake registers the instance and creates one variable component per
 * VariableScriptableObject asset. Reset clears the log and the once-list, then reloads universal
 * variable values from the main save data.
 */
using System.Collections.Generic;
using Fungus;
using UnityEngine;

public class GlobalFlowchart : Fungus.Flowchart
{
  public const string GLOBAL_FLOWCHART_ASSET_PATH = "Assets/_ASFTU/Resources/GlobalFlowchart.prefab";
  public const string GLOBAL_FLOWCHART_RESOURCE_PATH = "GlobalFlowchart";
  public const string GLOBAL_FLOWCHART_NAME = "GlobalFlowchart";
  public const string GLOBAL_VARIABLE_RESOURCE_FOLDER_PATH = "GlobalVariable/";
  public const string GLOBAL_VARIABLE_ASSET_FOLDER_PATH = "Assets/_ASFTU/Resources/GlobalVariable/";
  private static GlobalFlowchart instance;
  private static bool instantiated;
  public List<LogDialogData> logDialogList = new List<LogDialogData>();
  public List<string> encounteredCommandOnceList = new List<string>();

  public static void InitInstance()
  {
    // The flag is set before Instantiate, and instance is filled by the new object's Awake, which
    // Unity runs during Instantiate for an active prefab.
    if (GlobalFlowchart.instantiated)
      return;
    GlobalFlowchart.instantiated = true;
    UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(GLOBAL_FLOWCHART_RESOURCE_PATH));
  }

  public static GlobalFlowchart GetFlowchart()
  {
    if (!GlobalFlowchart.instantiated)
      GlobalFlowchart.InitInstance();
    return GlobalFlowchart.instance;
  }

  protected override void Awake()
  {
    GlobalFlowchart.instance = this;
    this.name = this.gameObject.name = GLOBAL_FLOWCHART_NAME;
    DontDestroyOnLoad(this);
    foreach (VariableScriptableObject resource in Resources.LoadAll<VariableScriptableObject>(GLOBAL_VARIABLE_RESOURCE_FOLDER_PATH))
    {
      // The asset's VariableType picks the matching Fungus component, so the cast to
      // VariableBase<T> inside InitComponent succeeds.
      Variable component = (Variable) this.gameObject.AddComponent(resource.VariableType);
      resource.InitComponent(component);
      this.variables.Add(component);
    }
    UniversalVariableManager.SetInitialValues();
  }

  public override void Reset(bool resetCommands, bool resetVariables)
  {
    base.Reset(resetCommands, resetVariables);
    this.logDialogList = new List<LogDialogData>();
    this.encounteredCommandOnceList = new List<string>();
    foreach (StringVar universalVariable in AsftuSaveManager.Instance.mainData.UniversalVariables)
    {
      // Saved values are strings parsed according to the variable's type. A key with no matching
      // variable falls through every case and is skipped, while malformed text makes Parse throw.
      switch (this.GetVariable(universalVariable.Key))
      {
        case IntegerVariable integerVariable:
          integerVariable.Value = int.Parse(universalVariable.Value);
          break;
        case FloatVariable floatVariable:
          floatVariable.Value = float.Parse(universalVariable.Value);
          break;
        case BooleanVariable booleanVariable:
          booleanVariable.Value = bool.Parse(universalVariable.Value);
          break;
        case StringVariable stringVariable:
          stringVariable.Value = universalVariable.Value;
          break;
      }
    }
  }

  public void AddEncounteredCommandOnce(string onceId)
  {
    if (this.CheckIfEncounteredCommandOnce(onceId))
      return;
    this.encounteredCommandOnceList.Add(onceId);
  }

  public bool CheckIfEncounteredCommandOnce(string onceId) => this.encounteredCommandOnceList.Contains(onceId);

  public void AddLogDialog(string dialogId, AsftuCharacterName characterName)
  {
    this.logDialogList.Add(new LogDialogData(dialogId, characterName ? characterName.name : ""));
    // Once the count exceeds LOG_DIALOG_LIMIT the oldest entry is dropped, which brings the list
    // back to the limit after each add.
    if (this.logDialogList.Count <= AsftuMainManager.LOG_DIALOG_LIMIT)
      return;
    this.logDialogList.RemoveAt(0);
  }
}
