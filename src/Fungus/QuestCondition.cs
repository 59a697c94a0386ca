/*
 * Base for quest conditions. It passes the quest's saved progress to QuestData.CheckComplete and
 * compares the result with the completed flag.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using com.alvaren.asftu;

namespace Fungus
{
    public abstract class QuestCondition : Condition 
    {
        public QuestData quest;
        public bool completed;

        protected override bool EvaluateCondition()
        {
            // With no quest assigned the quest counts as not completed, so the condition is true
            // only when completed is false.
            if (quest == null) {
                return !completed;
            } else {
                QuestSaveData saveData = QuestManager.GetQuestSaveData(quest);
                // e.g. completed false and CheckComplete returning false gives true.
                return quest.CheckComplete(saveData.progress) == completed;
            }
        }
        public override string GetSummary()
		{
			if (quest == null) {
                return "Error: No quest selected";
            }
            string summary = quest.name + " ";
            if (completed) {
                summary += "completed";
            } else {
                summary += "not completed";
            }
            return summary;
		}
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
        protected override bool HasNeededProperties()
        {
            return quest != null;
        }
    }
}
