// Stand-in for Node Editor Framework (not rebuilt): a canvas is a graph of nodes, each with knobs (ports)
// connected to knobs of other nodes. A canvas is data: an asset in src/Resources holding its nodes and their
// knobs inline as sub-assets, which refer to one another by "$id" (a knob's body, its connections).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
    public abstract class NodeCanvas : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        public virtual string canvasName => name;
        /// <summary>Asked by the editor before it adds a node of that id; nothing adds nodes at run time.</summary>
        public virtual bool CanAddNode(string nodeID) => true;
        public virtual void OnAddedNode(Node node) { }
    }

    public abstract class Node : ScriptableObject
    {
        public Rect rect;
        public List<ConnectionPort> dynamicConnectionPorts = new List<ConnectionPort>();

        /// <summary>The id of the node's type, as the canvas is asked about it in CanAddNode.</summary>
        public abstract string GetID { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NodeCanvasTypeAttribute : Attribute
    {
        public readonly string Name;
        public NodeCanvasTypeAttribute(string displayName) { Name = displayName; }
    }

    /// <summary>The editor's events; nothing saves a canvas at run time.</summary>
    public static class NodeEditorCallbacks
    {
        public static Action<NodeCanvas> OnSaveCanvas;
    }

    /// <summary>The editor window's state, which places knobs on screen.</summary>
    public static class NodeEditor
    {
        public static NodeEditorState curEditorState = new NodeEditorState();
    }

    public class NodeEditorState
    {
        public Vector2 panOffset, zoomPanAdjust;
    }

    /// <summary>The editor's drawing: nothing is drawn.</summary>
    public static class NodeEditorGUI
    {
        public static int knobSize = 16;
        public static void DrawConnection(Vector2 startPos, Vector2 startDir, Vector2 endPos, Vector2 endDir, Color col) { }
    }
}

namespace NodeEditorFramework.Standard { }
namespace NodeEditorFramework.IO { }
namespace NodeEditorFramework.Utilities { }
