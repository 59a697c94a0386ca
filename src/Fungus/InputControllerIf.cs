/*
 * Plain If form of InputControllerCondition, adding only the button colour.
 */
using UnityEngine;

namespace Fungus
{
    public class InputControllerIf : InputControllerCondition 
    {
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
