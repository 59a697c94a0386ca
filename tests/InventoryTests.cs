/*
 * Runs inventory commands through the BookTest helpers and checks the session's current and
 * collected item lists, the last sound and the notifications. It then opens the book at its
 * inventory page and moves the selection with the arrow keys. Items are loaded from Resources by
 * name, and the level starts with Baton and Ladder held.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The inventory commands change the session's items; the book's Inventory page lists them.
public class InventoryTests : BookTest
{
    static InteractionItemObject Item(string name) => Resources.Load<InteractionItemObject>("Interaction/Item/" + name);

    AddItemToInventory Add(string item, bool notify = true)
    {
        // The notify flag becomes the command's showNotification JSON value.
        var command = Command<AddItemToInventory>("{\"showNotification\":" + (notify ? "true" : "false") + "}");
        command.Set("item", Item(item));
        return command;
    }

    [Fact]
    public void TheItemCommandsChangeTheItemsWithSoundAndANotificationUnlessItIsOff()
    {
        InLevel();
        Assert.Equal(new[] { "Baton", "Ladder" }, Session.currentItemList);
        Run(Add("Ladder"));
        // Adding an item already held appends another copy.
        Assert.Equal(new[] { "Baton", "Ladder", "Ladder" }, Session.currentItemList);
        Assert.Equal("event:/SFX/Generic/SFX_Item_Get_Short", LastSound());
        Assert.Equal(new[] { "Inventory: Interaction/Ladder" }, Notifications());

        Run(Add("Baton", notify: false));
        Assert.Equal(new[] { "Baton", "Ladder", "Ladder", "Baton" }, Session.currentItemList);
        // With notification off the item is still added and the sound path is not rechecked, but
        // no second notification appears.
        Assert.Single(Notifications());

        Run(Command<RemoveItemFromInventory>().Set("item", Item("Ladder")));
        // Removing Ladder takes out one copy, turning Baton, Ladder, Ladder, Baton into Baton,
        // Ladder, Baton.
        Assert.Equal(new[] { "Baton", "Ladder", "Baton" }, Session.currentItemList);
        Run(Command<RemoveAllItemFromInventory>());
        Assert.Empty(Session.currentItemList);
        // The collected list is untouched by removals and holds each item once, despite the
        // duplicates added.
        Assert.Equal(new[] { "Baton", "Ladder" }, Session.collectedItemList);
    }

    [Fact]
    public void TheInventoryPageListsTheItemsInSixRowsAndShowsTheSelectedOnesIconAndDescription()
    {
        InLevel();
        // Index 2 opens the inventory page.
        OpenAt(2);
        var page = Page<BookMenuSectionInventory>();
        // The page always has six rows; only rows with an item show an active label.
        Assert.Equal(6, page.inventoryObjectList.Count);
        Assert.Equal(new[] { "Interaction/Baton", "Interaction/Ladder" },
            page.inventoryObjectList.Where(r => r.label.gameObject.activeSelf).Select(r => r.label.text));
        Assert.Same(Item("Baton").icon, page.inventoryObjectList[0].icon.sprite);
        Assert.Equal("InteractionDesc/Baton", page.descText.text);
        Assert.Same(Item("Baton").icon, page.image.sprite);

        Press(KeyCode.DownArrow);
        Assert.Equal("Interaction/Ladder", page.nameText.text);
        Press(KeyCode.DownArrow);
        // The third row is empty, so the name clears and the image hides.
        Assert.Equal("", page.nameText.text);
        Assert.False(page.image.gameObject.activeSelf);
        Press(KeyCode.UpArrow);
        Press(KeyCode.UpArrow);
        Press(KeyCode.UpArrow);
        // Three presses up from row 2 stop at row 0 rather than wrapping.
        Assert.Equal(0, page.currentY);
    }
}
