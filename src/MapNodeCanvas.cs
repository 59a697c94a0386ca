/*
 * Provides a map canvas that accepts only room nodes and gives each added room and gate a
 * sequential counter id. Static helpers load the main map asset and look rooms and gates up by
 * those ids. They also read and write which gates are blocked as a list of gate ids. Every helper
 * loads the asset again through GetMainMap and walks all rooms and their dynamic ports, treating
 * each node as a RoomNode and each port as a GateConnectionKnob.
 */
using UnityEngine;
using NodeEditorFramework.Utilities;
using NodeEditorFramework.IO;
using System.Linq;
using System.Collections.Generic;
using NodeEditorFramework;
using Standard = NodeEditorFramework.Standard;

[NodeCanvasType("Map Canvas")]
public class MapNodeCanvas : NodeCanvas
{
    /// <summary>
    /// Next id for an added room; serialized with the canvas, so numbering continues from where it
    /// stopped after a reload.
    /// </summary>
    [SerializeField] private int nodeCounter;
    /// <summary>
    /// Next id for an added gate, advanced only by OnAddedGate.
    /// </summary>
    [SerializeField] private int gateCounter;

    public override string canvasName => "Map";

    /// <summary>
    /// Loads the canvas asset from a Resources folder at this path; Resources.Load returns null if
    /// no such asset of this type exists.
    /// </summary>
    public static MapNodeCanvas GetMainMap()
    {
        return Resources.Load<MapNodeCanvas>("ASFTU_MapEditor/ASFTU_MAP");
    }

    /// <summary>
    /// A null reference yields null instead of a lookup.
    /// </summary>
    public static Standard.RoomNode GetRoom(RoomReference roomReference)
    {
        if (roomReference == null)
            return null;

        return GetRoom(roomReference.roomCounterId);
    }

    /// <summary>
    /// Linear scan returning the first room whose CounterId matches, or null when none does.
    /// </summary>
    public static Standard.RoomNode GetRoom(int counterId)
    {
        MapNodeCanvas mapCanvas = GetMainMap();

        for (int i = 0; i < mapCanvas.nodes.Count; i++)
        {
            Standard.RoomNode node = mapCanvas.nodes[i] as Standard.RoomNode;
            if (node.CounterId == counterId)
            {
                return node;
            }
        }

        return null;
    }

    public static GateConnectionKnob GetGate(GateReference gateRef)
    {
        if (gateRef == null)
            return null;

        return GetGate(gateRef.gateCounterId);
    }

    /// <summary>
    /// Scans every room's dynamic ports and returns the first gate with the id, or null when none
    /// matches.
    /// </summary>
    public static GateConnectionKnob GetGate(int counterId)
    {
        MapNodeCanvas mapCanvas = GetMainMap();

        for (int i = 0; i < mapCanvas.nodes.Count; i++)
        {
            Standard.RoomNode node = mapCanvas.nodes[i] as Standard.RoomNode;

            for (int gateIndex = 0; gateIndex < node.dynamicConnectionPorts.Count; gateIndex++)
            {
                GateConnectionKnob gate = node.dynamicConnectionPorts[gateIndex] as GateConnectionKnob;

                if (gate.CounterId == counterId)
                {
                    return gate;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Ids come out in canvas order, rooms first and then each room's ports; the list is empty when
    /// nothing is blocked.
    /// </summary>
    public static List<int> GetBlockedGateIdList()
    {
        List<int> blockedGates = new List<int>();

        MapNodeCanvas mapCanvas = GetMainMap();

        for (int i = 0; i < mapCanvas.nodes.Count; i++)
        {
            Standard.RoomNode node = mapCanvas.nodes[i] as Standard.RoomNode;

            for (int gateIndex = 0; gateIndex < node.dynamicConnectionPorts.Count; gateIndex++)
            {
                GateConnectionKnob gate = node.dynamicConnectionPorts[gateIndex] as GateConnectionKnob;

                if (gate.Blocked)
                {
                    blockedGates.Add(gate.CounterId);
                }
            }
        }

        return blockedGates;
    }

    /// <summary>
    /// Resetting first makes the list the complete blocked set rather than an addition to it. For
    /// example, with the list {3}, every gate is cleared, then gate 3 and the knob at its first
    /// connection are set blocked.
    /// </summary>
    public static void SetBlockedGatesFromIdList(List<int> idList)
    {
        ResetBlockedGates();

        MapNodeCanvas mapCanvas = GetMainMap();

        for (int i = 0; i < mapCanvas.nodes.Count; i++)
        {
            Standard.RoomNode node = mapCanvas.nodes[i] as Standard.RoomNode;

            for (int gateIndex = 0; gateIndex < node.dynamicConnectionPorts.Count; gateIndex++)
            {
                GateConnectionKnob gate = node.dynamicConnectionPorts[gateIndex] as GateConnectionKnob;

                if (idList.Contains(gate.CounterId))
                {
                    gate.Blocked = true;
                    if (gate.connected())
                        gate.connections[0].Blocked= true;
                }
            }
        }
    }

    /// <summary>
    /// Clears Blocked on every gate of every room.
    /// </summary>
    public static void ResetBlockedGates()
    {
        MapNodeCanvas mapCanvas = GetMainMap();

        for (int i = 0; i < mapCanvas.nodes.Count; i++)
        {
            Standard.RoomNode node = mapCanvas.nodes[i] as Standard.RoomNode;

            for (int gateIndex = 0; gateIndex < node.dynamicConnectionPorts.Count; gateIndex++)
            {
                GateConnectionKnob gate = node.dynamicConnectionPorts[gateIndex] as GateConnectionKnob;
                gate.Blocked = false;
            }
        }
    }

    /// <summary>
    /// Admitting only "roomNode" is what lets the helpers above treat every node as a RoomNode.
    /// </summary>
    public override bool CanAddNode(string nodeID)
    {
        return nodeID == "roomNode";
    }

    /// <summary>
    /// Post-increment: with nodeCounter at 4, the room gets id 4 and the counter becomes 5.
    /// </summary>
    public override void OnAddedNode(Node node)
    {
        Standard.RoomNode rNode = node as Standard.RoomNode;

        rNode.CounterId = nodeCounter++;
    }

    /// <summary>
    /// Same post-increment scheme as rooms, using the separate gate counter.
    /// </summary>
    public void OnAddedGate(GateConnectionKnob gate)
    {
        gate.CounterId = gateCounter++;
    }
}
