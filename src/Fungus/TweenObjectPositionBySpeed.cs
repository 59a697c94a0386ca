/*
 * A concrete speed-based move command whose moved transform is a serialized field; all position
 * and tween logic is in the base classes.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("Transform",
                 "TweenObjectPositionBySpeed",
                 "TweenObjectPositionBySpeed")]
    public class TweenObjectPositionBySpeed : TweenObjectPositionBySpeedBase
    {
        [SerializeField] protected Transform objectToMove;
        
        public override Transform ObjectToMove
        {
            get => objectToMove;
        }
    }
}
