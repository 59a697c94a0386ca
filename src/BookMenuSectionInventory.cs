using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical list showing at least 6 rows; empty rows pad the list up to 6 and show no details.
/// </summary>
public class BookMenuSectionInventory : BookMenuSection
{
	public GameObject InventoryObjectPrefab;

	public RectTransform container;

	public TextMeshProUGUI nameText;

	public TextMeshProUGUI descText;

	public Image image;

	public Animator cursorA;

	public Animator cursorB;

	public int currentY;

	public List<BookMenuSectionInventoryObject> inventoryObjectList;

	public Scrollbar scrollbar;

	private const int maxRowPerPage = 6;

	private float scrollbarValuePerPage;

	protected override void InitOverride()
	{
		this.inventoryObjectList = new List<BookMenuSectionInventoryObject>();
	}

	/// <summary>
	/// The scroll step is 1/(count−6). A count below 6 gives a negative step, and because the
	/// result is clamped the scrollbar then stays at 1.
	/// </summary>
	protected override void OpenOverride()
	{
		if (AsftuMainManager.CurrentSessionData.currentItemList.Count == maxRowPerPage)
		{
			this.scrollbarValuePerPage = 0f;
		}
		else
		{
			this.scrollbarValuePerPage = 1f / (AsftuMainManager.CurrentSessionData.currentItemList.Count - maxRowPerPage);
		}
		this.bookMenu.SetSectionTitle(LocalizationGlobalKey.inventory, this.sectionIcon);
		// Slots are rebuilt on every open and destroyed in CloseOverride, so they always reflect
		// the current inventory.
		this.inventoryObjectList = new List<BookMenuSectionInventoryObject>();
		for (int i = 0; i < AsftuMainManager.CurrentSessionData.currentItemList.Count; i++)
		{
			BookMenuSectionInventoryObject itemRow = UnityEngine.Object.Instantiate<GameObject>(this.InventoryObjectPrefab, this.container).GetComponent<BookMenuSectionInventoryObject>();
			this.inventoryObjectList.Add(itemRow);
			itemRow.Init(this, i);
			InteractionItemObject item = InventoryManager.GetItem(AsftuMainManager.CurrentSessionData.currentItemList[i]);
			itemRow.icon.sprite = item.icon;
			itemRow.label.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.Interaction, item.name);
			itemRow.SetEmpty(false);
			LayoutRebuilder.ForceRebuildLayoutImmediate(itemRow.GetComponent<RectTransform>());
		}
		int rowIndex = AsftuMainManager.CurrentSessionData.currentItemList.Count;
		while (rowIndex < maxRowPerPage)
		{
			BookMenuSectionInventoryObject emptyRow = UnityEngine.Object.Instantiate<GameObject>(this.InventoryObjectPrefab, this.container).GetComponent<BookMenuSectionInventoryObject>();
			this.inventoryObjectList.Add(emptyRow);
			emptyRow.Init(this, rowIndex);
			emptyRow.SetEmpty(true);
			LayoutRebuilder.ForceRebuildLayoutImmediate(emptyRow.GetComponent<RectTransform>());
			rowIndex++;
		}
		// Moves the cursor's parent last so it draws above the new slots.
		this.cursorA.transform.parent.SetAsLastSibling();
		this.currentY = 0;
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.container);
		this.SelectItem(0, false);
	}

	public void SelectItem(int indexItem, bool playSFX = true)
	{
		if (playSFX)
		{
			AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);
		}
		// For example, with 10 items the step is 0.25; selecting index 7 gives 1−(8−6)·0.25 = 0.5.
		// Indices below 5 clamp to 1, which is the top.
		this.currentY = indexItem;
		BookMenuSectionInventoryObject bookMenuSectionInventoryObject = this.inventoryObjectList[indexItem];
		this.cursorA.transform.parent.position = bookMenuSectionInventoryObject.transform.position;
		this.cursorA.Play("idle", 0, 0f);
		this.cursorB.Play("idle", 0, 0f);
		if (indexItem < AsftuMainManager.CurrentSessionData.currentItemList.Count)
		{
			InteractionItemObject item = InventoryManager.GetItem(AsftuMainManager.CurrentSessionData.currentItemList[indexItem]);
			this.nameText.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.Interaction, item.name);
			this.descText.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.InteractionDesc, item.name);
			// Falls back to the small icon when there is no large one.
			this.image.sprite = ((!item.bigIcon) ? item.icon : item.bigIcon);
			this.image.gameObject.SetActive(true);
		}
		else
		{
			this.nameText.text = "";
			this.descText.text = "";
			this.image.sprite = null;
			this.image.gameObject.SetActive(false);
		}
		this.scrollbar.value = Mathf.Clamp01(1f - (this.currentY + 1f - maxRowPerPage) * this.scrollbarValuePerPage);
	}

	public override void UpdateDefault()
	{
		if (InputManager.Instance.CheckIfInputUpWasPressed())
		{
			this.MoveY(-1);
		}
		else if (InputManager.Instance.CheckIfInputDownWasPressed())
		{
			this.MoveY(1);
		}
	}

	private void MoveY(int step)
	{
		// The clamp covers the padded empty rows too, so the cursor can rest on them.
		int indexItem = Mathf.Clamp(this.currentY + step, 0, this.inventoryObjectList.Count - 1);
		this.SelectItem(indexItem, true);
	}

	protected override void CloseOverride()
	{
		// The null check guards against a close that happens without a matching open.
		if (this.inventoryObjectList != null)
		{
			for (int i = 0; i < this.inventoryObjectList.Count; i++)
			{
				UnityEngine.Object.Destroy(this.inventoryObjectList[i].gameObject);
			}
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.container);
			this.inventoryObjectList = null;
		}
	}
}
