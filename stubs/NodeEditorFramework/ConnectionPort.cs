// Stand-in for Node Editor Framework (not rebuilt): the ports (knobs) of a node, their connections, where a knob
// sits beside its node, and the attribute that declares a kind of knob. Styles and drawing are the editor's:
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeEditorFramework
{
    public enum Direction { None, In, Out }
    public enum NodeSide { Left, Top, Right, Bottom }
    public enum ConnectionCount { Single, Multi }

    public class ConnectionPort : ScriptableObject
    {
        public Node body;
        public Direction direction;
        public string styleID;
        public ConnectionCount maxConnectionCount = ConnectionCount.Multi;
        public Color color = Color.white;
        [SerializeField] protected List<ConnectionPort> _connections = new List<ConnectionPort>();

        public ConnectionPort connection(int index) => _connections[index];
        public bool connected() => _connections.Count > 0;
        /// <summary>The names of the fields a dynamic port keeps beyond the port's own.</summary>
        public virtual IEnumerable<string> AdditionalDynamicKnobData() => Enumerable.Empty<string>();
    }

    public class ConnectionKnob : ConnectionPort
    {
        public NodeSide side;
        public float sidePosition, sideOffset;

        public void Init(Node body, string name, Direction dir, NodeSide nodeSide, float nodeSidePosition)
        {
            this.body = body;
            this.name = name;
            direction = dir;
            side = nodeSide;
            sidePosition = nodeSidePosition;
        }

        /// <summary>The way out of the node on the knob's side, in GUI space (y down).</summary>
        public Vector2 GetDirection() =>
            side == NodeSide.Right ? Vector2.right : side == NodeSide.Left ? Vector2.left : side == NodeSide.Top ? Vector2.down : Vector2.up;

        public virtual Rect GetGUIKnob()
        {
            var rect = GetCanvasSpaceKnob();
            rect.position += NodeEditor.curEditorState.zoomPanAdjust + NodeEditor.curEditorState.panOffset;
            return rect;
        }

        public virtual Rect GetCanvasSpaceKnob()
        {
            var size = new Vector2(NodeEditorGUI.knobSize, NodeEditorGUI.knobSize);
            return new Rect(GetKnobCenter(size) - size / 2, size);
        }

        protected virtual Vector2 GetKnobCenter(Vector2 knobSize)
        {
            var r = body.rect;
            var away = GetDirection() * (sideOffset + (side == NodeSide.Left || side == NodeSide.Right ? knobSize.x : knobSize.y) / 2);
            var edge = side == NodeSide.Left ? new Vector2(r.xMin, r.y + sidePosition) : side == NodeSide.Right ? new Vector2(r.xMax, r.y + sidePosition)
                : side == NodeSide.Top ? new Vector2(r.x + sidePosition, r.yMin) : new Vector2(r.x + sidePosition, r.yMax);
            return edge + away;
        }

        public virtual void DrawKnob() { }
        public virtual void DrawConnections() { }
        public virtual void DrawConnection(Vector2 endPos) { }
    }

    public class ValueConnectionKnob : ConnectionKnob { }

    /// <summary>Declares a kind of port: the editor creates ports from it and checks which may connect.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ConnectionPortAttribute : Attribute
    {
        public string Name, StyleID;
        public Direction Direction;
        public ConnectionCount MaxConnectionCount;

        public ConnectionPortAttribute(string name, Direction direction, ConnectionCount maxCount)
        {
            Name = name;
            Direction = direction;
            MaxConnectionCount = maxCount;
        }

        public virtual Type ConnectionType => typeof(ConnectionPort);

        public virtual bool IsCompatibleWith(ConnectionPort port) =>
            Direction == Direction.None ? port.direction == Direction.None : port.direction != Direction.None && port.direction != Direction;

        public virtual ConnectionPort CreateNew(Node body)
        {
            var port = (ConnectionPort)ScriptableObject.CreateInstance(ConnectionType);
            port.body = body;
            UpdateProperties(port);
            return port;
        }

        public virtual void UpdateProperties(ConnectionPort port)
        {
            port.name = Name;
            port.direction = Direction;
            port.styleID = StyleID;
            port.maxConnectionCount = MaxConnectionCount;
        }
    }

    public static class ConnectionPortStyles
    {
        /// <summary>Styles only colour the editor's drawing: there is nothing to register.</summary>
        public static void GetValueConnectionType(Type type) { }
    }
}
