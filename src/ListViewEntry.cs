/*
 * Minimal list entry: visibility toggles its GameObject, selection has no visual effect, and Index
 * returns the stored index field.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ListViewEntry : MonoBehaviour, ListViewEntryInterface
{
    private int index;

    public int Index
    {
        get
        {
            return index;
        }
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    public void SetSelected(bool selected)
    {

    }

    public void SetVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }
}
