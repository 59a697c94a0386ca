/*
 * Gives typed access to chosen global variable assets through one ScriptableObject, loaded lazily
 * from Resources under its class name. Each field's RuntimeValue reads the live value from the
 * global flowchart. SessionData.RepairData reads these fields to rebuild derived progress.
 */
using UnityEngine;

[CreateAssetMenu]
public class GlobalVariableLibrary : ScriptableObject
{
  private static GlobalVariableLibrary instance;
  public VariableIntScriptableObject general_chapter;
  public VariableFloatScriptableObject general_chapterState;
  public VariableIntScriptableObject general_weatherLevel;
  public VariableBoolScriptableObject general_enableLocalization;
  public VariableBoolScriptableObject general_hasMagicRedBook;
  public VariableBoolScriptableObject general_isTrailerBuild;
  public VariableBoolScriptableObject general_isPrologue;
  public VariableBoolScriptableObject general_isExpoBuild;
  public VariableBoolScriptableObject general_isChorusDemo;
  public VariableBoolScriptableObject ConcertSidequest_SQConcertDone;
  public VariableBoolScriptableObject PetAnimalSidequest_SQPetAnimalDone;
  public VariableBoolScriptableObject MinigameArcade_SQArcadeDone;
  public VariableBoolScriptableObject YomanSidequest_SQYomanDone;
  public VariableBoolScriptableObject MinigameBottlecap_SQBottleCapDone;
  public VariableBoolScriptableObject ch1_crashToMarinInFrontOfClass;
  public VariableIntScriptableObject ch1_cinemaStep;
  public VariableIntScriptableObject ch3_luluSpacedive_step;
  public VariableFloatScriptableObject ch5_nirmalaSequence;

  public static GlobalVariableLibrary Instance
  {
    get
    {
      // The asset is cached after its first load. If Resources holds no asset of this name,
      // Resources.Load returns null and the load is retried on each access.
      if (GlobalVariableLibrary.instance == null)
        GlobalVariableLibrary.instance = Resources.Load<GlobalVariableLibrary>(nameof (GlobalVariableLibrary));
      return GlobalVariableLibrary.instance;
    }
  }
}
