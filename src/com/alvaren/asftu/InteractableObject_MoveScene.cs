using com.alvaren.asftu;
using DG.Tweening.Plugins.Core.PathCore;
using Fungus;
using NodeEditorFramework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Core script to enable InteracableObject to move scene
    /// </summary>
    public class InteractableObject_MoveScene : InteractableObject
    {
        /// <summary>
        /// Direction that will be applies to player after it moved to another scene
        /// </summary>
        public enum Direction
        {
            SAME,
            LEFT,
            RIGHT,
            FLIP
        }

        public enum SignDirection
        {
            none,
            signInteraction,
            signLeft,
            signRight,
            signUp,
            signDown
        }

        /// <summary>
        /// Type of how InteractableObject will be interacted by player
        /// </summary>
        public InteractionTriggerType type;

        public Direction setDirection;
        public SignDirection signDirection;

        /// <summary>
        /// Gate, inside map, which will be used to moved to another scene. Second reference in Map's node canvas
        /// </summary>
        public GateReference gateReference;

        /// <summary>
        /// Scene name that should be stated after that plus ".unity"
        /// </summary>
        public string sceneToMove; //pastikan namanya udah ada ".unity" di bagian akhir.
        public string moveToPosition;

        public LoadSceneMode loadSceneMode;
        public override InteractionTriggerType TriggerType => type;

        /// <summary>
        /// Interact to move scene
        /// </summary>
        public override void Interact()
        {
            GateConnectionKnob gate = MapNodeCanvas.GetGate(gateReference);
            // A flowchart listening for "GoTo_" plus the gate body's name takes over the
            // transition; only when no block receives it does the default scene load run.
            if (!Flowchart.BroadcastFungusMessage("GoTo_" + gate.body.name))
            {
                // Control is taken from the player before the load starts, and only when it is
                // currently held, because toggling it while already off would give it back.
                if (PlayerController.Instance.getControllable())
                {
                    PlayerController.Instance.toggleControllable();
                }

                SceneLoad.MoveScene(new SceneLoadSetting()
                {
                    targetType = TargetSceneToMoveType.Gate,
                    moveToGate = gateReference,
                    isDirectLeft = GetDirection(setDirection),
                    fadeType = SceneLoad.SceneLoadFadeType.Eye,
                    loadSceneMode = loadSceneMode
                }, true);
            }

        }

        /// <summary>
        /// Maps a Direction to the isDirectLeft flag: LEFT is true, RIGHT is false, SAME keeps the
        /// player's current flipX, and FLIP inverts it.
        /// </summary>
        public static bool GetDirection(Direction direction)
        {
            if (direction == Direction.LEFT)
            {
                return true;
            }
            else if (direction == Direction.RIGHT)
            {
                return false;
            }
            else if (direction == Direction.SAME)
            {
                // flipX being true is read here as facing left, so SAME preserves the facing the
                // player had at the gate.
                return PlayerController.Instance.sr.flipX;
            }
            else
            {
                return !PlayerController.Instance.sr.flipX;
            }
        }

        public override void ShowIcon()
        {
            Vector3 iconPosition = transform.position;
            // The icon uses the gate's x but the player's height, so the balloon stays level with
            // the player whatever the gate's pivot height.
            iconPosition.y = PlayerController.Instance.transform.position.y;
            iconPosition += GetSignPosition(false);
            // The balloon is selected by the enum member's name, so renaming a SignDirection value
            // changes which balloon is shown.
            InteractionBalloon.Instance.Show(signDirection.ToString());
            InteractionBalloon.Instance.SetPosition(iconPosition);
        }
    }
}
