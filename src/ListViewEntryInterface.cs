/*
 * Contract for a list entry with an index, selected and visible toggles, and its GameObject.
 */
using UnityEngine;

public interface ListViewEntryInterface
{
    int Index { get; }
    void SetSelected(bool selected);
    void SetVisible(bool visible);
    GameObject GetGameObject();
}
