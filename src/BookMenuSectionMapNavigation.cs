using RoomManagement;
using UnityEngine;
using UnityEngine.EventSystems;

public class BookMenuSectionMapNavigation : MonoBehaviour, ISelectHandler, IEventSystemHandler
{
	public RoomReference room;

	private BookMenuSectionMap menuSectionMap;

	/// <summary>
	/// Must be called before any selection reaches this object, otherwise OnSelect dereferences
	/// null.
	/// </summary>
	public void SetParent(BookMenuSectionMap menuSectionMap)
	{
		this.menuSectionMap = menuSectionMap;
	}

	public void OnSelect(BaseEventData eventData)
	{
		this.menuSectionMap.SelectArea(this, this.menuSectionMap.currentlySelectedArea != base.gameObject);
	}
}
