/*
 * One dialog-log entry holding a dialog id and a character name id; the constructor leaves scene
 * unset.
 */
using System;

[Serializable]
public class LogDialogData
{
  public string scene;
  public string dID;
  public string cID;

  public LogDialogData(string dialogId, string characterNameId)
  {
    this.dID = dialogId;
    this.cID = characterNameId;
  }
}
