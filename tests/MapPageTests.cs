/*
 * Enters a level in a given room, opens the book at index 1, which is the map page, and reads its
 * player token, cursor token and label.
 */
using UnityEngine;
using Xunit;

// The book's map page marks the current room and the arrows move a cursor over the rooms.
public class MapPageTests : BookTest
{
    [Fact]
    public void TheMapMarksTheCurrentRoomAndTheArrowsMoveTheCursorShowingEachRoomsName()
    {
        InLevel(room: 1);
        OpenAt(1);
        var page = Page<BookMenuSectionMap>();
        Assert.True(page.playerToken.activeSelf);
        Assert.Equal(page.rooms[1].transform.position, page.playerToken.transform.position);
        // The label starts on the current room's name.
        Assert.Equal("Base Camp", page.label.text);

        Press(KeyCode.RightArrow);
        Assert.Equal("Classroom", page.label.text);
        // Moving right puts the cursor token on the next selectable room.
        Assert.Equal(page.selectableRoom[1].transform.position, page.selectedToken.transform.position);
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        Assert.Equal("Library", page.label.text);
        Press(KeyCode.LeftArrow);
        Assert.Equal("Classroom", page.label.text);
    }

    [Fact]
    public void ARoomNotOnTheMapPageShowsNoPlayerToken()
    {
        // Room 7 has no place on this map page, so the player token stays hidden.
        InLevel(room: 7);
        OpenAt(1);
        Assert.False(Page<BookMenuSectionMap>().playerToken.activeSelf);
    }
}
