using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One inventory row; an empty row hides its icon and label but still accepts clicks.
/// </summary>
public class BookMenuSectionInventoryObject : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	public Image icon;

	public TextMeshProUGUI label;

	public Image emptyIcon;

	public int index;

	public BookMenuSectionInventory sectionInventory;

	public void SetEmpty(bool empty)
	{
		this.icon.gameObject.SetActive(!empty);
		this.label.gameObject.SetActive(!empty);
	}

	public void Init(BookMenuSectionInventory sectionInventory, int index)
	{
		this.sectionInventory = sectionInventory;
		this.index = index;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.sectionInventory.SelectItem(this.index, true);
	}
}
