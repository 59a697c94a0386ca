/*
 * Runs AddFairyTale in a level, then opens the book at its Story section to check the unlocked
 * page, its bullets and the page turning. Story 2 is unlocked once, and a repeat of the command
 * adds no second notification.
 */
using UnityEngine;
using Xunit;

// AddFairyTale unlocks a story page; the Story page shows unlocked pages and skips locked ones.
public class FairyTaleTests : BookTest
{
    [Fact]
    public void AFairyTaleUnlocksItsPageWithANotificationAndTheStoryPageTurnsOverUnlockedPagesOnly()
    {
        InLevel();
        Run(Command<AddFairyTale>("{\"storyIndex\":2}"));
        Assert.True(Session.collectedNirmalaStoryList[2]);
        Assert.Equal(new[] { "New fairy tale" }, Notifications());
        Run(Command<AddFairyTale>("{\"storyIndex\":2}"));
        Assert.Single(Notifications());

        OpenAt(4);
        var page = Page<BookMenuSectionStory>();
        // The section opens on story 2, shown one-based as 3 / 12.
        Assert.Equal(2, page.currentPage);
        Assert.Same(NirmalaStoryManager.library.imageArr[2], page.imageContent.sprite);
        Assert.Equal("FairyTale/2<br><br>", page.descText.text);
        Assert.Equal("3 / 12", page.pageText.text);
        Assert.Equal("BulletUnlocked", page.bulletList[2].sprite.name);
        Assert.Equal("BulletLocked", page.bulletList[3].sprite.name);

        // Right skips the locked pages to index 5, unlocked in this session; no unlocked page lies
        // beyond it, so a second Right stays there.
        Press(KeyCode.RightArrow);
        Assert.Equal(5, page.currentPage);
        Press(KeyCode.RightArrow);
        Assert.Equal(5, page.currentPage);
        Press(KeyCode.LeftArrow);
        Assert.Equal(2, page.currentPage);

        // Selecting a locked page directly clears its image and text.
        page.SelectPage(3);
        Assert.Null(page.imageContent.sprite);
        Assert.Equal("", page.descText.text);

        Press(KeyCode.Tab);
        Until(() => !Book.IsOpen, 5f);
        // With the book reset and every story locked, the section opens on the first page.
        Book.Reset();
        System.Array.Clear(Session.collectedNirmalaStoryList);
        OpenAt(4);
        Assert.Equal("1 / 12", page.pageText.text);
    }
}
