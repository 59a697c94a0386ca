/*
 * Tests the cat side quest on a street built by Street. The cat stands 3 units right of the
 * player, with an interact point 0.6 to its left. The blocks share one flowchart: Pet runs PetCat,
 * while Unnamed and Named run on the manager's two dialog events. Each test runs Pet or Unnamed
 * and then checks positions, animations, menu options and the stored name. The naming test builds
 * one listener block per cat name and counts which pick messages arrive.
 */
using System.Collections.Generic;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The pet-the-cat side quest: PetCat walks to the cat and raises its named or unnamed event, PickCatName offers
// untaken names and stores the pick, PetCatFinish hands control back; CatNaming broadcasts pick<name>.
public class CatTests : GameTest
{
    static PetCatManager Cats => PetCatManager.Instance;
    /// <summary>
    /// Loaded by its Resources path; its RuntimeValue holds the cat's stored name.
    /// </summary>
    static VariableStringScriptableObject KindercatName => Resources.Load<VariableStringScriptableObject>("GlobalVariable/PetAnimalSidequest_kindercatName");
    /// <summary>
    /// Reads the path of the last sound effect from the audio manager's private instance state.
    /// </summary>
    static string LastSfx => Field<string>(Field<object>(Field<FMOD.Studio.EventInstance>(AudioManager.Instance, "sfxInstance"), "state"), "path");

    static bool PlayerAnimation(string state) => PlayerController.Instance.Anim.GetCurrentAnimatorStateInfo(0).IsName(state);

    FlowBlock pet, unnamed, named;
    Animator cat;

    /// <summary>The persistent managers, a fresh session, and a street with the cat 3 units right of the player and the quest's blocks.</summary>
    void Street()
    {
        BootToSession();
        PlayerController.Instance.transform.position = Vector3.zero;
        Scene("Street", () =>
        {
            var go = new GameObject("Kindercat", typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Animator));
            go.transform.position = new Vector3(3, 0, 0);
            var touch = go.AddComponent<InteractableObject_FungusMessage>();
            touch.haveInteractPosition = true;
            // The offset applies from the cat at x 3, so the player walks to 3 - 0.6 = 2.4, as
            // asserted below.
            touch.interactPosition = new Vector2(-0.6f, 0);
            cat = go.GetComponent<Animator>();
            pet = new FlowBlock("Pet");
            var command = pet.Add<PetCat>();
            command.interactableObjectCat = touch;
            command.catNameVariable = KindercatName;
            unnamed = new FlowBlock("Unnamed", pet.Flowchart.gameObject);
            unnamed.On<FungusEventRaised>().target = Cats.petUnnamedCatDialogEvent;
            unnamed.Add<PickCatName>();
            named = new FlowBlock("Named", pet.Flowchart.gameObject);
            named.On<FungusEventRaised>().target = Cats.petNamedCatDialogEvent;
            named.Add<PetCatFinish>();
        });
        // Control is taken away after the scene loads, so the test can see PetCat hand it back.
        PlayerController.Instance.SetControllable(false);
    }

    [Fact]
    public void PettingAnUnnamedCatWalksOverAndTheChosenNameIsStoredMarkedTakenAndCounted()
    {
        Street();
        pet.Run();
        Until(() => unnamed.Block.GetExecutionCount() == 1, 10);
        Assert.Equal(2.4f, PlayerController.Instance.transform.position.x, 2);
        Assert.True(cat.GetCurrentAnimatorStateInfo(0).IsName("sitlick"));
        Assert.True(PlayerAnimation("crouchPetBack"));
        Assert.Equal(0, named.Block.GetExecutionCount());
        Assert.Equal(3, SpaceDialogMenuBox.Instance.NumOption);

        // The wait lets the name menu settle; Right moves to another option, and its hidden text
        // is read before Z confirms it.
        Seconds(1.5f);
        Press(KeyCode.RightArrow);
        Seconds(1);
        string shown = Field<TMPro.TextMeshProUGUI>(SpaceDialogMenuBox.Instance, "hiddenText").text;
        Press(KeyCode.Z);
        Assert.Equal(shown, KindercatName.RuntimeValue);
        // The chosen name's index in catNames is marked taken, and the pet counter rises to 1.
        Assert.True(Cats.GetVariableCatNameTaken(System.Array.IndexOf(Cats.catNames, shown)));
        Assert.Equal(1, Cats.petCatCounter.RuntimeValue);
        Assert.Equal("event:/SFX/Generic/SFX_Cat_Purr", LastSfx);

        Seconds(1.2f);
        Assert.True(ExpressionBalloonBox.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("heart"));
        Assert.False(PlayerController.Instance.isControllable);
        // Control returns within 1.5 s of the heart balloon, and the stored target animator is
        // then cleared.
        Seconds(1.5f);
        Assert.True(PlayerController.Instance.isControllable);
        Assert.Null(Cats.targetCatAnimatorTemp);
    }

    [Fact]
    public void ANamedCatRaisesTheNamedEventAndOnlyUntakenNamesAreOffered()
    {
        Street();
        // A stored name makes Pet raise the named event instead of the unnamed one.
        KindercatName.RuntimeValue = "Luna";
        cat.transform.position = new Vector3(3, 1, 0); // up on a ledge: the player pets it standing
        pet.Run();
        Until(() => named.Block.GetExecutionCount() == 1, 10);
        Assert.True(PlayerAnimation("petStandingLoop"));
        Assert.Equal("Luna", Cats.variableCatNameTemp.RuntimeValue);
        Assert.Equal(0, unnamed.Block.GetExecutionCount());
        Assert.False(PlayerController.Instance.isControllable);
        Seconds(3);
        Assert.True(PlayerController.Instance.isControllable);
        Assert.True(PlayerAnimation("petStandingToIdle"));
        // Petting a named cat leaves the pet counter at 0.
        Assert.Equal(0, Cats.petCatCounter.RuntimeValue);

        Cats.SetVariableCatNameTaken(0, true);
        Cats.SetVariableCatNameTaken(2, true);
        // Unnamed runs here with no PetCat before it, so the variable to store the pick in is set
        // by hand.
        Cats.targetVariableCatNameTemp = KindercatName;
        unnamed.Run();
        // With names 0 and 2 taken, two options remain, and neither of the names checked next is
        // among them.
        Assert.Equal(2, SpaceDialogMenuBox.Instance.NumOption);
        Assert.DoesNotContain(Field<List<string>>(SpaceDialogMenuBox.Instance, "optionDisplayTextList"), n => n == "Milo" || n == "Oyen");
        SpaceDialogMenuBox.Instance.Hide();

        // With all four names taken, the menu still shows, but with no options.
        Cats.SetVariableCatNameTaken(1, true);
        Cats.SetVariableCatNameTaken(3, true);
        unnamed.Run();
        Assert.True(SpaceDialogMenuBox.Instance.IsShown);
        Assert.Equal(0, SpaceDialogMenuBox.Instance.NumOption);
    }

    [Fact]
    public void CatNamingBroadcastsAPickMessageForUpToThreeUntakenNames()
    {
        Street();
        var taken = new VariableScriptableObject[4];
        // One taken flag per name, loaded by index 0 to 3.
        for (int i = 0; i < 4; i++) taken[i] = Resources.Load<VariableScriptableObject>("GlobalVariable/PetAnimalSidequest_catNameTaken" + i);
        var picks = new Dictionary<string, FlowBlock>();
        CatNaming naming = null;
        Scene("Kindergarten", () =>
        {
            naming = new GameObject("CatNaming").AddComponent<CatNaming>();
            naming.globalVariableSO = taken;
            naming.Set("nameList", Cats.catNames);
            GameObject flowchart = null;
            foreach (var name in Cats.catNames)
            {
                // The first block is built with a null object and makes the flowchart; each later
                // block joins that same flowchart object.
                var block = picks[name] = new FlowBlock("pick" + name, flowchart);
                flowchart = block.Flowchart.gameObject;
                JsonUtility.FromJsonOverwrite("{\"message\":\"pick" + name + "\"}", block.On<MessageReceived>());
            }
        });
        Frames(1);

        naming.GetGlobalVariableValue(true);
        // Passing true leads to three pick messages in all across the names.
        Assert.Equal(3, System.Linq.Enumerable.Sum(Cats.catNames, n => picks[n].Block.GetExecutionCount()));
        // Counts are taken before the second pick so that only its new messages are compared.
        var before = System.Array.ConvertAll(Cats.catNames, n => picks[n].Block.GetExecutionCount());
        Cats.SetVariableCatNameTaken(1, true);
        Cats.SetVariableCatNameTaken(3, true);
        naming.GetGlobalVariableValue(false);
        naming.Pick3RandomName();
        // With names 1 and 3 taken, only names 0 and 2 can be picked, so only two messages are
        // sent though up to three are allowed.
        Assert.Equal(new[] { 1, 0, 1, 0 }, System.Array.ConvertAll(Cats.catNames, n => picks[n].Block.GetExecutionCount() - before[System.Array.IndexOf(Cats.catNames, n)]));
    }
}
