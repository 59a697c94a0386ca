/*
 * Boots the game, loads Ch4 with a minigame placed, and drives it directly through StartMinigame
 * and through FlowBlock commands. The minigame's per-frame work is seen through atmaCollider
 * following the player, so a collider that stops following shows the updates have stopped. The
 * second test runs ShowMinigameTitleText then StopMinigame in one block, so the stop shows when
 * the title card has finished.
 */
using com.alvaren.asftu;
using UnityEngine;
using Xunit;
using static GameScenes;

// The minigame frame — a minigame starts hidden, StartMinigame shows and runs it, it stands still while a menu
// is open, and the StopMinigame command ends it; ShowMinigameTitleText shows the MinigameTitleText card.
public class MinigameFrameTests : GameTest
{
    /// <summary>A plain minigame: its update keeps Atma's collider on the player.</summary>
    static MinigameFallingDebris PlaceMinigame()
    {
        var game = Place<MinigameFallingDebris>("Minigame");
        // The collider is a child of the minigame, so it is hidden and shown with it.
        game.atmaCollider = Place<BoxCollider2D>("AtmaCollider", game.transform);
        return game;
    }

    [Fact]
    public void AMinigameStartsHiddenRunsOnlyWhileNoMenuIsOpenAndTheStopCommandEndsIt()
    {
        Boot();
        Frames(2);
        MinigameFallingDebris game = null;
        FlowBlock stop = null;
        Scene("Ch4", () =>
        {
            game = PlaceMinigame();
            (stop = new FlowBlock("Stop")).Add<StopMinigame>().Set("minigame", game);
        });
        // A placed minigame is inactive until StartMinigame.
        Assert.False(game.gameObject.activeSelf);

        game.StartMinigame();
        var player = PlayerController.Instance.transform;
        player.position = new Vector3(3, 1, 0);
        Frames(1);
        // One frame is enough for the update to move the collider onto the player.
        Assert.Equal(player.position, game.atmaCollider.transform.position);

        PauseMenu.Instance.Open(true);
        player.position = new Vector3(5, 1, 0);
        Frames(2);
        // While the pause menu is open the player moves but the collider stays at (3, 1, 0).
        Assert.Equal(new Vector3(3, 1, 0), game.atmaCollider.transform.position);
        PauseMenu.Instance.Close();
        Frames(2);
        // Closing the menu lets the update catch up with the player again.
        Assert.Equal(player.position, game.atmaCollider.transform.position);

        stop.Run();
        Assert.False(game.enabled);
        // Stopping disables the component and deactivates its object.
        Assert.False(game.gameObject.activeSelf);
    }

    [Fact]
    public void TheTitleCardShowsItsTextOverADarkenedScreenThenFadesAndTheBlockGoesOn()
    {
        // The saved language makes the exit key resolve to the text "Exit".
        BootWithSavedLanguage();
        Frames(2);
        MinigameFallingDebris game = null;
        FlowBlock title = null;
        Scene("Ch4", () =>
        {
            game = PlaceMinigame();
            title = new FlowBlock("Title");
            title.Add<ShowMinigameTitleText>().textKey = Resources.Load<LocalizationKey>("LocalizationKey/LocalizationGlobalKey/exit");
            title.Add<StopMinigame>().Set("minigame", game);
        });
        game.StartMinigame();
        title.Run();
        Seconds(1);
        var card = Object.FindObjectOfType<LocalizedTextMeshPro>();
        var text = card.GetComponent<TMPro.TextMeshPro>();
        Assert.Equal("Exit", text.text);
        Assert.Equal(Vector3.one, card.transform.localScale);
        // After a second the card is at full scale over a fader at 0.3 alpha, and the minigame
        // still runs because the block has not yet reached StopMinigame.
        Assert.Equal(0.3f, AsftuMainCamera.Instance.dialogueFader.color.a, 3);
        Assert.True(game.enabled);

        Seconds(3);
        Assert.Equal(0f, AsftuMainCamera.Instance.dialogueFader.color.a, 3);
        Assert.Equal(0f, text.color.a, 3);
        // Three seconds later the fader and the text have faded to 0 and the block has gone on to
        // stop the minigame.
        Assert.False(game.enabled);
    }
}
