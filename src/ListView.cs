/*
 * Scrolling list that shows a window of numberOfEntryCanBeShown entries and keeps the selected one
 * inside that window. SelectEntry scrolls through ShowEntriesFrom when needed, moves the selected
 * flag from the previous entry to the new one, raises onSelectEntry, syncs the scrollbar and
 * rebuilds layout. Move and scrollbar changes both go through SelectEntry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListView : MonoBehaviour
{
    [SerializeField]
    public List<ListViewEntryInterface> entries = new List<ListViewEntryInterface>();
    public RectTransform entryContainer;

    public int numberOfEntryCanBeShown = 3;
    /// <summary>
    /// Start of the window as last requested; it can be larger than the clamped start actually used
    /// for visibility.
    /// </summary>
    private int scrollIndex = 0;
    private int selectedEntryIndex = 0;
    /// <summary>
    /// Kept separately so the previous entry can be deselected; it is checked against Count in case
    /// the list shrank.
    /// </summary>
    private int selectedEntryIndexPrevious = 0;

    public Scrollbar scrollbar;

    public int SelectedEntryIndex
    {
        get
        {
            return selectedEntryIndex;
        }
    }

    public ListViewEntryInterface SelectedEntry
    {
        get
        {
            return entries[selectedEntryIndex];
        }
    }

    public delegate void Notify(ListViewEntryInterface newEntry, ListViewEntryInterface previousEntry);

    public event Notify onSelectEntry;

    public void ScrollBarValueChanged()
    {
        // Maps the value 0..1 to an index: with 5 entries, value 0.6 gives round(2.4) = 2. Passing
        // false stops the scrollbar from being written back during its own change.
        this.SelectEntry(Mathf.RoundToInt(this.scrollbar.value * (this.entries.Count - 1)), false);
    }

    public void SelectEntry(ListViewEntryInterface entry, bool updateScrollBar = true)
    {
        this.SelectEntry(entry.Index, updateScrollBar);
    }

    public void SelectEntry(int index, bool updateScrollBar = true)
    {
        // Position of the index inside the window. An index above the window scrolls so it becomes
        // first, one below scrolls so it becomes last: window 3, scrollIndex 0, index 4 gives
        // shownIndex 4, start 2, showing 2..4.
        int shownIndex = index - this.scrollIndex;
        if (shownIndex < 0)
        {
            this.ShowEntriesFrom(index);
        }
        else if (shownIndex >= this.numberOfEntryCanBeShown)
        {
            this.ShowEntriesFrom(index - this.numberOfEntryCanBeShown + 1);
        }

        ListViewEntryInterface previousEntry = null;
        if (this.selectedEntryIndexPrevious < this.entries.Count)
        {
            previousEntry = this.entries[this.selectedEntryIndexPrevious];
            previousEntry.SetSelected(false);
        }
        this.entries[index].SetSelected(true);
        // Listeners receive the new entry and the previous one, which is null when the stored
        // previous index lies past the end of the list.
        this.onSelectEntry.Invoke(this.entries[index], previousEntry);
        this.selectedEntryIndexPrevious = index;
        this.selectedEntryIndex = index;
        if (updateScrollBar)
        {
            // A single entry keeps the scrollbar at 0 rather than dividing by zero.
            this.scrollbar.value = (float)index / Mathf.Max(1, this.entries.Count - 1);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(entryContainer);
    }

    /// <summary>
    /// Clears every selection flag, so the caller must select an entry afterwards, as SelectEntry
    /// does. The start is clamped so the window stays full at the end: 5 entries, window 3, start 4
    /// becomes 2, showing 2..4.
    /// </summary>
    public void ShowEntriesFrom(int index)
    {
        for (int i = 0; i < this.entries.Count; i++)
        {
            this.entries[i].SetSelected(false);
        }

        this.scrollIndex = index;

        index = Mathf.Min(index, this.entries.Count - numberOfEntryCanBeShown);

        int entryIndex = 0;
        while (entryIndex < index)
        {
            this.entries[entryIndex].SetVisible(false);
            entryIndex++;
        }

        index += this.numberOfEntryCanBeShown;
        while (entryIndex < index)
        {
            this.entries[entryIndex].SetVisible(true);
            entryIndex++;
        }

        while (entryIndex < this.entries.Count)
        {
            this.entries[entryIndex].SetVisible(false);
            entryIndex++;
        }
    }

    /// <summary>
    /// The select sound plays even at either end, where the clamp leaves the selection unchanged.
    /// </summary>
    public void Move(int delta)
    {
        AudioManager.Instance.PlaySFX(AudioManager.SoundName.SFX_MenuSelect);
        int index = Mathf.Clamp(selectedEntryIndex + delta, 0, this.entries.Count - 1);
        if (selectedEntryIndex != index)
        {
            this.SelectEntry(index);
        }
    }
}
