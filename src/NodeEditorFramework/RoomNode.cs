using UnityEngine;

namespace NodeEditorFramework.Standard
{
    /// <summary>
    /// One room of the world map. Its name is the room's name; its gates are the GateConnectionKnob
    /// ports in dynamicConnectionPorts, each joined to a gate of the room it leads to.
    /// </summary>
    public class RoomNode : Node
    {
        public const string ID = "roomNode";
        public override string GetID => ID;

        [SerializeField]
        private int counterId;

        public int CounterId
        {
            get { return counterId; }
            set { counterId = value; }
        }

        public bool CheckIfSameWithRoomReference(RoomReference roomReference)
        {
            return roomReference != null && roomReference.roomCounterId == counterId;
        }
    }
}
