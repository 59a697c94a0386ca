/*
 * Finds the route between two rooms with the fewest gates by breadth-first search over the room
 * graph, and logs the route for the configured rooms on Start. Rooms are taken from a queue and
 * their connected gates are followed. A dictionary records, for each newly reached room, the gate
 * it was reached through. The route is rebuilt backwards from the target and then reversed.
 */
using NodeEditorFramework;
using NodeEditorFramework.Standard;
using System.Collections.Generic;
using UnityEngine;
using Standard = NodeEditorFramework.Standard;

public class MapReader : MonoBehaviour
{
    public MapNodeCanvas map;

    public Standard.RoomNode room;

    public Standard.RoomNode startRoom;
    public Standard.RoomNode targetRoom;

    void Start()
    {
        Debug.Log(GetShortestPath(startRoom, targetRoom));
    }

    public List<GateConnectionKnob> GetShortestPath(Standard.RoomNode start, Standard.RoomNode target)
    {
        List<GateConnectionKnob> path = new List<GateConnectionKnob>();
        Queue<Standard.RoomNode> queue = new Queue<Standard.RoomNode>();
        // Maps each reached room to the gate on the preceding room that led to it; it also serves
        // as the visited set.
        Dictionary<Standard.RoomNode, GateConnectionKnob> cameFrom = new Dictionary<Standard.RoomNode, GateConnectionKnob>();

        queue.Enqueue(start);

        bool foundPath = false;

        while (queue.Count > 0)
        {
            Standard.RoomNode current = queue.Dequeue();

            // With breadth-first order, the target is first dequeued along a route with the fewest
            // gates.
            if (current == target)
            {
                foundPath = true;
                break;
            }

            foreach (GateConnectionKnob gate in current.dynamicConnectionPorts)
            {
                // Unconnected gates are skipped, and only a gate's first connection is followed;
                // that knob's body is the neighbouring room.
                if (gate.connections.Count > 0)
                {
                    Standard.RoomNode neighbor = (Standard.RoomNode)gate.connection(0).body;

                    if (!cameFrom.ContainsKey(neighbor))
                    {
                        cameFrom[neighbor] = gate;
                        queue.Enqueue(neighbor);
                    }
                }
            }
        }

        // An unreachable target leaves the path empty; start equal to target also gives an empty
        // path.
        if (foundPath)
        {
            Standard.RoomNode current = target;

            // Example: A's gate g1 leads to B, and B's gate g2 leads to C. From C, take g2, whose
            // body is B, then g1, whose body is A, and stop; reversing gives [g1, g2].
            while (current != start)
            {
                GateConnectionKnob gateToPrevious = cameFrom[current];

                path.Add(gateToPrevious);

                current = (Standard.RoomNode)gateToPrevious.body;
            }

            path.Reverse();
        }

        return path;
    }
}
