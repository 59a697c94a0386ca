using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Collectibles are laid out in a 5-column grid and indexed row-major, so index = y·5 + x.
/// </summary>
public class BookMenuSectionCollectible : BookMenuSection
{
	public GameObject itemObjectPrefab;

	public TextMeshProUGUI nameText;

	public TextMeshProUGUI descText;

	public Image image;

	public Animator cursor;

	public int currentX;

	public int currentY;

	public RectTransform container;

	public List<BookMenuSectionCollectibleObject> itemObjects;

	private const int column = 5;

	/// <summary>
	/// One slot is created per library entry once; the cursor is moved to the end of the siblings
	/// so it draws above the slots.
	/// </summary>
	protected override void InitOverride()
	{
		this.itemObjects = new List<BookMenuSectionCollectibleObject>();
		for (int i = 0; i < CollectibleManager.library.items.Length; i++)
		{
			BookMenuSectionCollectibleObject component = UnityEngine.Object.Instantiate<GameObject>(this.itemObjectPrefab, this.container).GetComponent<BookMenuSectionCollectibleObject>();
			this.itemObjects.Add(component);
			component.icon.sprite = CollectibleManager.library.items[i].icon;
			component.Init(this, i);
		}
		this.cursor.transform.SetAsLastSibling();
	}

	protected override void OpenOverride()
	{
		this.bookMenu.SetSectionTitle(LocalizationGlobalKey.collectibles, this.sectionIcon);
		// Slot i corresponds to library item i; ownership is re-checked on every open because it
		// can change between pauses.
		for (int i = 0; i < this.itemObjects.Count; i++)
		{
			BookMenuSectionCollectibleObject bookMenuSectionCollectibleObject = this.itemObjects[i];
			CollectibleItem collectibleItem = CollectibleManager.library.items[i];
			bool isCollected = AsftuMainManager.CurrentSessionData.collectedCollectibleList.Contains(collectibleItem.name);
			bookMenuSectionCollectibleObject.icon.gameObject.SetActive(isCollected);
			bookMenuSectionCollectibleObject.emptyIcon.gameObject.SetActive(!isCollected);
		}
		this.currentX = 0;
		this.currentY = 0;
		// Slot positions are only valid after a layout pass, and the cursor is placed from them.
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.container);
		this.SelectItem(0, false);
	}

	public void SelectItem(int indexItem, bool playSFX = true)
	{
		if (playSFX)
		{
			AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);
		}
		BookMenuSectionCollectibleObject bookMenuSectionCollectibleObject = this.itemObjects[indexItem];
		CollectibleItem collectibleItem = CollectibleManager.library.items[indexItem];
		this.cursor.transform.position = bookMenuSectionCollectibleObject.transform.position;
		this.cursor.Play("idle", 0, 0f);
		// Unowned items show blank text and no image rather than their details.
		if (AsftuMainManager.CurrentSessionData.collectedCollectibleList.Contains(collectibleItem.name))
		{
			this.nameText.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.Collectible, collectibleItem.name);
			this.descText.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.CollectibleDesc, collectibleItem.name);
			this.image.sprite = collectibleItem.bigImage;
			this.image.gameObject.SetActive(true);
		}
		else
		{
			this.nameText.text = "";
			this.descText.text = "";
			this.image.sprite = null;
			this.image.gameObject.SetActive(false);
		}
		// For example, index 7 gives x=2 and y=1. The division is already an integer, so the
		// FloorToInt has no effect.
		this.currentX = indexItem % column;
		this.currentY = Mathf.FloorToInt(indexItem / column);
	}

	/// <summary>
	/// Only one direction is handled per frame, in the order left, right, up, down.
	/// </summary>
	public override void UpdateDefault()
	{
		if (InputManager.Instance.CheckIfInputLeftWasPressed())
		{
			this.MoveX(-1);
		}
		else if (InputManager.Instance.CheckIfInputRightWasPressed())
		{
			this.MoveX(1);
		}
		else if (InputManager.Instance.CheckIfInputUpWasPressed())
		{
			this.MoveY(-1);
		}
		else if (InputManager.Instance.CheckIfInputDownWasPressed())
		{
			this.MoveY(1);
		}
	}

	/// <summary>
	/// A horizontal move stops at the row edges instead of wrapping, and at the last item of a
	/// partial final row.
	/// </summary>
	private void MoveX(int step)
	{
		int newX = this.currentX + step;
		if (newX >= column || newX < 0 || this.GetItemObjectIndex(newX, this.currentY) >= this.itemObjects.Count)
		{
			newX = this.currentX;
		}
		this.currentX = newX;
		this.SelectItem(this.GetItemObjectIndex(this.currentX, this.currentY), true);
	}

	/// <summary>
	/// A downward move is refused when the target cell lies past the last item, which happens on a
	/// partial final row.
	/// </summary>
	private void MoveY(int step)
	{
		int newY = this.currentY + step;
		if (newY < 0)
		{
			newY = 0;
		}
		if (this.GetItemObjectIndex(this.currentX, newY) >= this.itemObjects.Count)
		{
			newY = this.currentY;
		}
		this.currentY = newY;
		this.SelectItem(this.GetItemObjectIndex(this.currentX, this.currentY), true);
	}

	private int GetItemObjectIndex(int x, int y)
	{
		return y * column + x;
	}
}
