/*
 * A list entry that shows one save slot. SetEmpty swaps the frame sprite and shows either the save
 * details or the empty label. SetSelected shows the selection frame and recolours every text.
 * SetAuto only stores a flag that SetSelected reads, so it must be called before SetSelected for
 * the index text to get its colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuChildSaveSlot : MenuButton, ListViewEntryInterface {

    [SerializeField]
    private Sprite normalFrameSprite;

    [SerializeField]
    private Sprite emptyFrameSprite;

    public int index;

    public Image frame;
    public Image selectedFrame;
    public TextMeshProUGUI indexText;
    public TextMeshProUGUI chapterText;
    public TextMeshProUGUI dateText;
    public TextMeshProUGUI hourText;
    public TextMeshProUGUI playTimeText;
    public TextMeshProUGUI emptyText;

    public Color autoSlotColor;
    public Color selectedColor;
    public Color unselectedColor;

    private bool isAutoSlot;

    public int Index {
        get {
            return index;
        }
    }
    public void SetEmpty(bool isEmpty) {
        // The empty label and the four detail texts are always in opposite states.
        frame.sprite = isEmpty ? emptyFrameSprite : normalFrameSprite;
        chapterText.gameObject.SetActive(!isEmpty);
        dateText.gameObject.SetActive(!isEmpty);
        hourText.gameObject.SetActive(!isEmpty);
        playTimeText.gameObject.SetActive(!isEmpty);
        emptyText.gameObject.SetActive(isEmpty);
    }
    public void SetAuto(bool isAuto) {
        isAutoSlot = isAuto;
    }
    public void SetSelected(bool selected) {
        selectedFrame.gameObject.SetActive(selected);
        if(selected) {
            // The auto-slot colour applies only to the index text and only while the slot is
            // selected; deselecting puts unselectedColor on every text.
            indexText.color = isAutoSlot ? autoSlotColor : selectedColor;
            chapterText.color = dateText.color = hourText.color = playTimeText.color = emptyText.color = selectedColor;
        } else {
            indexText.color = chapterText.color = dateText.color = hourText.color = playTimeText.color = emptyText.color = unselectedColor;
        }
    }
    public void SetVisible(bool visible) {
        gameObject.SetActive(visible);
    }
    public GameObject GetGameObject() {
        return gameObject;
    }
}
