/*
 * Registers a handler on the node editor's canvas-save event that walks the saved canvas's nodes
 * and passes over any that are not RoomNode.
 */
using UnityEngine;
using NodeEditorFramework.Utilities;
using NodeEditorFramework.IO;
using NodeEditorFramework;
using NodeEditorFramework.Standard;

[ExecuteInEditMode]
public static class MapEditorSave
{
    /// <summary>
    /// Static constructor, so the subscription happens once, when the class is first used.
    /// </summary>
    static MapEditorSave()
    {
        NodeEditorCallbacks.OnSaveCanvas += HandleSOSaving;
    }

    public static void HandleSOSaving(NodeCanvas canvas)
    {
        foreach (Node node in canvas.nodes)
        {
            if (node.GetType() != typeof(RoomNode))
                continue;
        }
    }
}
