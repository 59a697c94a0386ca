using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A grid slot that selects its own index when clicked or tapped.
/// </summary>
public class BookMenuSectionCollectibleObject : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	public Image icon;

	public Image emptyIcon;

	public int index;

	public BookMenuSectionCollectible sectionCollectible;

	public void Init(BookMenuSectionCollectible sectionCollectible, int index)
	{
		this.sectionCollectible = sectionCollectible;
		this.index = index;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.sectionCollectible.SelectItem(this.index, true);
	}
}
