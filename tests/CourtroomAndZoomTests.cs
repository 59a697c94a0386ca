/*
 * Checks courtroom and evidence-zoom minigames that react to the highlighted option of an open
 * menu: the interaction menu for MinigameCourtRoom, the choice menu for the rest. Tests open a
 * menu, move the highlight with arrow keys, and assert which photo or icon is active and where it
 * sits. Zoom builds a scene for any MinigameZoom subtype with two points of interest and a Points
 * block that hands them to the zoom. Each zoom test therefore runs that block before opening a
 * menu.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The courtroom's testimony photos and the evidence zoom, both following the highlighted option of the choice menu.
public class CourtroomAndZoomTests : GameTest
{
    /// <summary>
    /// A photo counts as shown when its own object is active.
    /// </summary>
    static bool Shown(SpriteRenderer photo) => photo.gameObject.activeSelf;

    [Fact]
    public void TheItemHighlightedInTheInteractionMenuOpensTheSideDialogAboveThePlayer()
    {
        BootToSession();
        MinigameCourtRoom court = null;
        Scene("Courtroom", () => court = GameScenes.Place<MinigameCourtRoom>("Court"));
        // The player stands at (2, 1) and carries a Baton, which the interaction menu lists after
        // Interact.
        PlayerController.Instance.transform.position = new Vector3(2, 1, 0);
        AsftuMainManager.CurrentSessionData.currentItemList.Add("Baton");
        court.StartMinigame();
        InteractionMenu.Instance.Open(null, new System.Collections.Generic.List<InteractionOptionType> { InteractionOptionType.Interact }, true);
        // Thirty frames let the menu finish opening before it is read.
        Frames(30);
        Assert.Equal(InteractionOptionType.Interact, InteractionMenu.Instance.CurrentInteraction.type);

        // Highlighting the Baton opens the court's side dialog within a second, fully opaque,
        // writing the item's description key.
        Press(KeyCode.RightArrow);
        Assert.Equal("Baton", InteractionMenu.Instance.CurrentInteraction.name);
        Seconds(1f);
        Assert.Same(court.dialogBox, SayDialog.ActiveSayDialog);
        Assert.Equal(1f, court.dialogBox.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("InteractionDesc/Baton", WrittenBy(court.dialogBox));
        Assert.Equal(3f, court.dialogBox.transform.position.y); // half a unit over the player's dialog anchor, 1.5 over its feet
        // The dialog's x follows the player's x of 2.
        Assert.Equal(2f, court.dialogBox.transform.position.x);

        // Closing the menu fades the dialog to alpha 0 within a second.
        InteractionMenu.Instance.Close();
        Seconds(1f);
        Assert.Equal(0f, court.dialogBox.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void MrAgungsPhotoSlidesInOnTheStatementOfItsIndexUntilTheEvidenceIsFound()
    {
        BootToSession();
        MinigameCourtRoom_MrAgung court = null;
        Scene("Courtroom", () =>
        {
            var flowchart = new GameObject("Flowchart").AddComponent<Flowchart>();
            flowchart.gameObject.AddComponent<BooleanVariable>().Key = "evidence2";
            var index = flowchart.gameObject.AddComponent<IntegerVariable>();
            (index.Key, index.Value) = ("statementPhotoIndex", 1);
            court = GameScenes.Place<MinigameCourtRoom_MrAgung>("Court");
            court.flowchart = flowchart;
            court.photo = GameScenes.Place<SpriteRenderer>("Photo");
            court.photo.transform.position = new Vector3(2, 0, 0);
            court.photo.gameObject.SetActive(false);
        });
        court.StartMinigame();
        OpenChoiceMenu("First", "Second", "Third");
        Assert.False(Shown(court.photo));

        Press(KeyCode.RightArrow);
        Assert.True(Shown(court.photo));
        // Right after showing, the photo sits left of its resting x of 2 and slides back there
        // within 15 frames.
        Assert.True(court.photo.transform.position.x < 2);
        Frames(15);
        Assert.Equal(2f, court.photo.transform.position.x, 3);
        // The third option has no photo, so it hides.
        Press(KeyCode.RightArrow);
        Assert.False(Shown(court.photo));

        // With evidence2 set, the photo's statement no longer shows it.
        court.flowchart.SetBooleanVariable("evidence2", true);
        Press(KeyCode.LeftArrow);
        Assert.False(Shown(court.photo));
    }

    [Fact]
    public void ThePyromaniacsPhotoShowsOnTheStatementsMarkedBeforeTheyWereAdded()
    {
        BootToSession();
        MinigameCourtRoom_Pyromaniac court = null;
        Scene("Courtroom", () =>
        {
            court = GameScenes.Place<MinigameCourtRoom_Pyromaniac>("Court");
            court.photo = GameScenes.Place<SpriteRenderer>("Photo");
            court.photo.gameObject.SetActive(false);
        });
        court.StartMinigame();
        court.ResetPhotoStatementIndexes();
        court.AddPhotoStatementIndex(); // the menu holds no option yet: the first one is marked
        OpenChoiceMenu("First", "Second");
        Assert.True(Shown(court.photo));
        Press(KeyCode.RightArrow);
        Assert.False(Shown(court.photo));
        // After the menu is hidden and the marks are cleared, no statement is marked and the photo
        // stays hidden when the menu reopens.
        SpaceDialogMenuBox.Instance.Hide();
        court.ResetPhotoStatementIndexes();
        OpenChoiceMenu("First", "Second");
        Assert.False(Shown(court.photo));
    }

    /// <summary>
    /// Returns the zoom as the base type; point i sits at (i + 1, i + 2), so (1, 2) and (2, 3).
    /// </summary>
    static (MinigameZoom zoom, FlowBlock set, Transform[] points) Zoom<T>() where T : MinigameZoom
    {
        MinigameZoom zoom = null;
        FlowBlock set = null;
        var points = new Transform[2];
        Scene("Evidence", () =>
        {
            zoom = GameScenes.Place<T>("Zoom");
            // The zoom starts with no points; the Points block supplies them.
            zoom.pointInterests = new Transform[0];
            for (int i = 0; i < 2; i++)
            {
                points[i] = new GameObject("Point" + i).transform;
                points[i].position = new Vector3(i + 1, i + 2, 0);
            }
            set = new FlowBlock("Points");
            set.Add<MinigameZoomSetPointInterests>().Set("minigameZoom", zoom).Set("pointInterests", points);
        });
        return (zoom, set, points);
    }

    [Fact]
    public void TheExamineIconMovesToThePointOfTheHighlightedOptionAndHidesPastThem()
    {
        BootToSession();
        var (zoom, set, points) = Zoom<MinigameZoom>();
        // StartMinigame moves the zoom to the camera's x and y with z 0.
        Camera.main.transform.position = new Vector3(4, 5, -10);
        zoom.StartMinigame();
        Assert.Equal(new Vector3(4, 5, 0), zoom.transform.position);
        set.Run();
        // The command assigns the very array it was given.
        Assert.Same(points, zoom.pointInterests);
        Frames(2);
        Assert.False(zoom.examineIcon.gameObject.activeSelf); // no menu yet

        OpenChoiceMenu("Look here", "Look there", "Leave");
        Assert.True(zoom.examineIcon.gameObject.activeSelf);
        // Option 0 puts the icon on point 0, (1, 2), and option 1 on point 1, (2, 3); only x and y
        // are compared.
        Assert.Equal(new Vector2(1, 2), (Vector2)zoom.examineIcon.position);
        Press(KeyCode.RightArrow);
        Assert.Equal(new Vector2(2, 3), (Vector2)zoom.examineIcon.position);
        // The third option has no point among two, so the icon hides, and hiding the menu keeps it
        // hidden.
        Press(KeyCode.RightArrow);
        Assert.False(zoom.examineIcon.gameObject.activeSelf);
        SpaceDialogMenuBox.Instance.Hide();
        Frames(1);
        Assert.False(zoom.examineIcon.gameObject.activeSelf);
    }

    [Fact]
    public void TheSignedFormSlidesUpOnlyWhileTheThirdOptionIsHighlighted()
    {
        BootToSession();
        var (zoom, set, points) = Zoom<MinigameZoomEvidence_SignedForm>();
        var form = (MinigameZoomEvidence_SignedForm)zoom;
        (form.targetY, form.initialY) = (1.5f, -0.5f);
        form.StartMinigame();
        set.Run();
        // Three points, the third reusing point 0 at (1, 2), so the Signature option has a point.
        form.SetPointInterests(new[] { points[0], points[1], points[0] });
        OpenChoiceMenu("Name", "Date", "Signature");
        Assert.Equal(-0.5f, form.evidence.localPosition.y, 3);
        // With the third option highlighted the form reaches 1.5 within 0.4 s and the icon moves
        // to (1, 2); going back to the second option slides it down to -0.5.
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        Seconds(0.4f);
        Assert.Equal(1.5f, form.evidence.localPosition.y, 3);
        Assert.Equal(new Vector2(1, 2), (Vector2)form.examineIcon.position);
        Press(KeyCode.LeftArrow);
        Seconds(0.4f);
        Assert.Equal(-0.5f, form.evidence.localPosition.y, 3);
    }
}
