/*
 * Defines a connection knob drawn as a small labelled button beside a node, plus the attribute
 * that declares such knobs. The attribute creates GateConnectionKnob instances and later copies
 * its name, direction, style, side and position onto them. The knob turns its side, sidePosition
 * and sideOffset into a canvas rectangle, shifts it by the editor's zoom and pan for drawing, and
 * draws curves from its own centre to the centre of each connected gate knob. Only other gate
 * knobs count as connections.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeEditorFramework
{
    [System.Serializable]
    public class GateConnectionKnob : ConnectionKnob
    {
        protected const int KNOB_DEFAULT_WIDTH = 60;

        [SerializeField]
        protected int counterId;

        /// <summary>
        /// Private and without SerializeField, so unlike counterId it is not saved with the knob.
        /// </summary>
        private bool blocked;

        /// <summary>
        /// Each read filters the base connection list and builds a new list, skipping any
        /// connection that is not a gate knob.
        /// </summary>
        public List<GateConnectionKnob> connections => _connections.OfType<GateConnectionKnob>().ToList();
        public int CounterId
        {
            get { return counterId; }
            set { counterId = value; }
        }
        public bool Blocked
        {
            get { return blocked; }
            set { blocked = value; }
        }

        /// <summary>
        /// Adds the three placement field names to the names reported by the base class.
        /// </summary>
        public override IEnumerable<string> AdditionalDynamicKnobData()
        {
            return base.AdditionalDynamicKnobData().Concat(new List<string>
        {
            "side",
            "sidePosition",
            "sideOffset"
        });
        }

        public override Rect GetGUIKnob()
        {
            Rect rect = GetCanvasSpaceKnob();
            // Converts canvas coordinates to GUI coordinates by adding the current editor's zoom
            // adjustment and pan offset.
            rect.position += NodeEditor.curEditorState.zoomPanAdjust + NodeEditor.curEditorState.panOffset;
            return rect;
        }

        public override Rect GetCanvasSpaceKnob()
        {
            // Width is fixed at 60 while height follows the editor-wide knob size; the point from
            // GetKnobCenter is used as the rectangle's top-left corner.
            Vector2 knobSize = new Vector2(KNOB_DEFAULT_WIDTH, NodeEditorGUI.knobSize);
            Vector2 center = GetKnobCenter(knobSize);
            return new Rect(center.x, center.y, knobSize.x, knobSize.y);
        }

        protected override Vector2 GetKnobCenter(Vector2 knobSize)
        {
            // Each case places the knob just outside a body edge, sideOffset away from it, with
            // sidePosition measured from the body's top for left and right or from its left for
            // top and bottom. Example: a body at (100, 50), 200 wide, Left side, sideOffset 0,
            // sidePosition 20 and width 60 gives (40, 70), so the knob spans x 40 to 100 and
            // touches the body's left edge.
            if(side == NodeSide.Left)
            {
                return body.rect.position + new Vector2(-sideOffset - knobSize.x, sidePosition);
            }
            else if (side == NodeSide.Right)
            {
                return body.rect.position + new Vector2(body.rect.width + sideOffset, sidePosition);
            }
            else if (side == NodeSide.Bottom)
            {
                return body.rect.position + new Vector2(sidePosition, sideOffset + body.rect.height);
            }
            else if(side == NodeSide.Top)
            {
                return body.rect.position + new Vector2(sidePosition, -sideOffset - knobSize.y);
            }
            else
            {
                // Any other NodeSide value is rejected with an exception naming the knob and its
                // side.
                throw new System.Exception("Unspecified nodeSide of NodeKnop " + name + ": " + side);
            }
        }

        public override void DrawKnob()
        {
            // Works on a copy of the button style, so changing font size and clipping leaves the
            // shared skin untouched; the name serves as both label and tooltip.
            GUIStyle s = new GUIStyle(GUI.skin.button);
            s.fontSize = 9;
            s.clipping = TextClipping.Overflow;
            s.stretchWidth = true;
            GUIContent guiContent = new GUIContent(name, name);
            GUI.Box(GetGUIKnob(), guiContent, s);
        }


        public override void DrawConnections()
        {
            // Curves are drawn only during the repaint event, so layout and input passes skip the
            // work.
            if (Event.current.type != EventType.Repaint)
                return;

            Vector2 startPos = GetGUIKnob().center;
            Vector2 startDir = GetDirection();
            for (int i = 0; i < connections.Count; i++)
            {
                GateConnectionKnob target = connections[i];
                Vector2 endPos = target.GetGUIKnob().center;
                Vector2 endDir = target.GetDirection();

                NodeEditorGUI.DrawConnection(startPos, startDir, endPos, endDir, color);
            }
        }

        public override void DrawConnection(Vector2 endPos)
        {
            Vector2 startPos = GetGUIKnob().center;
            Vector2 startDir = GetDirection();
            // A free end point has no direction of its own, so the end tangent is taken as the
            // reverse of the start direction.
            NodeEditorGUI.DrawConnection(startPos, startDir, endPos, -startDir, color);
        }

    }

    public class GateConnectionKnobAttribute : ConnectionPortAttribute
    {
        public NodeSide NodeSide;
        public float NodeSidePos;

        public override System.Type ConnectionType
        {
            get { return typeof(ValueConnectionKnob); }
        }

        /// <summary>
        /// Gate knobs are declared with no direction and a single connection; the default
        /// nodeSidePos of 0 is what UpdateProperties treats as keeping the knob's existing
        /// position.
        /// </summary>
        public GateConnectionKnobAttribute(string name, NodeSide nodeSide, float nodeSidePos = 0) : base(name, Direction.None, ConnectionCount.Single) 
        {
            Setup(nodeSide, nodeSidePos);
        }

        protected void Setup(NodeSide nodeSide, float nodeSidePos)
        {
            System.Type type = this.GetType();
            // The style ID is the attribute's own type name, so each subclass of this attribute
            // gets its own style key.
            StyleID = type.Name;
            NodeSide = nodeSide;
            NodeSidePos = nodeSidePos;
            ConnectionPortStyles.GetValueConnectionType(type);
        }

        public override bool IsCompatibleWith(ConnectionPort port)
        {
            // Compatible only when the other port is a gate knob and either both ports have no
            // direction or they form an in/out pair in either order. Example: None against In
            // fails because neither pair test passes, while In against Out succeeds.
            if (((Direction != Direction.None || port.direction != Direction.None)
                    && ((Direction != Direction.In || port.direction != Direction.Out)
                    && (Direction != Direction.Out || port.direction != Direction.In)))
                    || (port as GateConnectionKnob) == null)
                return false;
            return true;
        }

        public override ConnectionPort CreateNew(Node body)
        {
            GateConnectionKnob knob = ScriptableObject.CreateInstance<GateConnectionKnob>();
            // The knob is a ScriptableObject, so it is made through CreateInstance and then
            // initialised with this attribute's name, direction, side and position.
            knob.Init(body, Name, Direction, NodeSide, NodeSidePos);
            knob.maxConnectionCount = MaxConnectionCount;
            return knob;
        }

        public override void UpdateProperties(ConnectionPort port)
        {
            GateConnectionKnob knob = (GateConnectionKnob)port;
            knob.name = Name;
            knob.direction = Direction;
            knob.styleID = StyleID;
            knob.maxConnectionCount = MaxConnectionCount;
            knob.side = NodeSide;
            // A zero position leaves the knob's current sidePosition in place, while sideOffset is
            // always reset to 0.
            if (NodeSidePos != 0)
            {
                knob.sidePosition = NodeSidePos;
            }
            knob.sideOffset = 0;
        }
    }
}
