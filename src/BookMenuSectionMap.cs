using System;
using com.alvaren.asftu;
using RoomManagement;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows a token for the player's current room and moves a selection marker between navigable areas
/// using the EventSystem's selection.
/// </summary>
public class BookMenuSectionMap : BookMenuSection
{
	public BookMenuSectionMapRoom[] rooms;

	public GameObject playerToken;

	public GameObject selectedToken;

	public GameObject map;

	public BookMenuSectionMapNavigation[] selectableRoom;

	public BookMenuSectionMapNavigation firstSelectedArea;

	public GameObject currentlySelectedArea;

	public TextMeshProUGUI label;

	protected override void InitOverride()
	{
		for (int i = 0; i < this.rooms.Length; i++)
		{
			// Room images are hidden; they are used only as position anchors for the player token.
			this.rooms[i].GetComponent<Image>().enabled = false;
		}
		foreach (BookMenuSectionMapNavigation bookMenuSectionMapNavigation in this.selectableRoom)
		{
			bookMenuSectionMapNavigation.SetParent(this);
		}
	}

	protected override void OpenOverride()
	{
		this.bookMenu.SetSectionTitle(LocalizationGlobalKey.map, this.sectionIcon);
		// Requires a MapInfo in the loaded scene; without one this throws. The token stays hidden
		// if no map room matches.
		RoomReference room = UnityEngine.Object.FindObjectOfType<com.alvaren.asftu.MapInfo>().room;
		this.playerToken.gameObject.SetActive(false);
		for (int i = 0; i < this.rooms.Length; i++)
		{
			BookMenuSectionMapRoom bookMenuSectionMapRoom = this.rooms[i];
			if (bookMenuSectionMapRoom.room.roomCounterId == room.roomCounterId)
			{
				this.playerToken.transform.position = bookMenuSectionMapRoom.transform.position;
				this.playerToken.gameObject.SetActive(true);
				break;
			}
		}
		this.currentlySelectedArea = this.firstSelectedArea.gameObject;
		if (EventSystem.current != null)
		{
			EventSystem.current.SetSelectedGameObject(this.currentlySelectedArea.gameObject);
		}
		this.SelectArea(this.firstSelectedArea, false);
	}

	/// <summary>
	/// Reasserts the selection every frame so a pointer click elsewhere cannot leave the map with
	/// nothing selected.
	/// </summary>
	public override void UpdateDefault()
	{
		if (EventSystem.current != null)
		{
			EventSystem.current.SetSelectedGameObject(this.currentlySelectedArea);
		}
	}

	public void SelectArea(BookMenuSectionMapNavigation area, bool playSFX = true)
	{
		if (playSFX)
		{
			AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);
		}
		// Also called from OnSelect, so moving the selection through the EventSystem updates the
		// label and marker.
		this.label.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.Map, MapNodeCanvas.GetRoom(area.room).name);
		this.selectedToken.transform.position = area.transform.position;
		this.currentlySelectedArea = area.gameObject;
	}
}
