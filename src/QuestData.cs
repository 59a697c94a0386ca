/*
 * A quest asset counts as complete when progress reaches requirement; its display text is looked
 * up under the Quest localization category by asset name.
 */
using UnityEngine;

public class QuestData : ScriptableObject
{
    public float requirement;
    public string objectiveText;

    public bool CheckComplete(float progress)
    {
        return progress >= requirement;
    }

    public string GetText()
    {
        return LocalizationManager.GetLocalizedValue(LocalizationCategory.Quest, name);
    }
}
