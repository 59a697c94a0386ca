/*
 * Checks AddCollectible and the Collectibles page of the book through BookTest's helpers. Running
 * the command twice shows that a second find of the same item adds no entry and no notification.
 * The page is then opened at index 3: item 0, never found, shows its empty icon, and item 1 shows
 * its icon. Moving the cursor fills in the name, description and big image of a found item.
 */
using UnityEngine;
using Xunit;

// AddCollectible records a first find with a notification; the Collectibles page shows found and missing ones.
public class CollectibleTests : BookTest
{
    [Fact]
    public void AFirstFindIsRecordedWithANotificationAndThePageShowsItAmongTheMissing()
    {
        InLevel();
        // Library item 1 is the one recorded as OldPhoto.
        var photo = CollectibleManager.library.items[1];
        var add = Command<AddCollectible>();
        add.collectibleItem = photo;
        Run(add);
        Assert.Equal(new[] { "OldPhoto" }, Session.collectedCollectibleList);
        Assert.Equal(new[] { "OldPhoto" }, Session.newCollectibleList);
        Assert.Equal(new[] { "Collectibles: Collectible/OldPhoto" }, Notifications());
        Run(add);
        Assert.Equal(new[] { "OldPhoto" }, Session.collectedCollectibleList);
        Assert.Single(Notifications());

        OpenAt(3);
        var page = Page<BookMenuSectionCollectible>();
        Assert.True(page.itemObjects[0].emptyIcon.gameObject.activeSelf);
        Assert.False(page.itemObjects[0].icon.gameObject.activeSelf);
        Assert.True(page.itemObjects[1].icon.gameObject.activeSelf);
        // With the cursor on a missing item, the name is empty and the big image is hidden.
        Assert.Equal("", page.nameText.text);
        Assert.False(page.image.gameObject.activeSelf);

        Press(KeyCode.RightArrow);
        Assert.Equal("Collectible/OldPhoto", page.nameText.text);
        Assert.Equal("CollectibleDesc/OldPhoto", page.descText.text);
        Assert.Same(photo.bigImage, page.image.sprite);
        // Both the second Right and the Down leave the cursor on index 1, with rows five wide.
        Press(KeyCode.RightArrow);
        Assert.Equal(1, page.currentX);
        Press(KeyCode.DownArrow);
        Assert.Equal(1, page.currentX + page.currentY * 5);
    }
}
