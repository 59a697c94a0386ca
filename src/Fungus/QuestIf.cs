/*
 * Plain If form of QuestCondition; it adds only the editor button colour.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace Fungus
{
    public class QuestIf : QuestCondition 
    {
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
