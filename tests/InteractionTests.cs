/*
 * Places interactables at chosen x positions in a player room and checks which one the player can
 * use, through the InteractionBalloon singleton and the player's charInteract.ToInteract.
 * Interactable gives each one a BoxCollider2D so overlap can be detected. The player is walked by
 * holding or pressing arrow keys for set times, or moved by writing positions. Handler blocks
 * reveal themselves by taking the player's control or changing its opacity.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;
using static GameScenes;

// The player overlapping an interactable gets its prompt balloon; touch or its key sends its Fungus message,
// starting the handler's block.
public class InteractionTests : PlayerRoomTest
{
    static T Interactable<T>(string name, float x, string message = null) where T : InteractableObject
    {
        var thing = Place<T>(name);
        thing.gameObject.AddComponent<BoxCollider2D>();
        thing.transform.position = new Vector3(x, 0, 0);
        // With no message the placed object keeps its own fungusMessage.
        return message == null ? thing : thing.Set("fungusMessage", message);
    }

    /// <summary>A block that takes the player's control, started by a handler of the given type for the object.</summary>
    static THandler ControlBlock<THandler>(string name, InteractableObject thing) where THandler : MessageReceived
    {
        var block = NewBlock(name);
        Add<SetPlayerControl>(block, "{\"IsControllable\":false}");
        var handler = Handler<THandler>(block);
        // GetField is used without a null check, so THandler must declare a public
        // interactableObject field.
        handler.GetType().GetField("interactableObject").SetValue(handler, thing);
        return handler;
    }

    /// <summary>
    /// The balloon counts as shown while its game object is active.
    /// </summary>
    static bool BalloonShown => InteractionBalloon.Instance.gameObject.activeSelf;

    [Fact]
    public void NextToASignItsBalloonShowsAndTheInteractKeyRunsItsBlock()
    {
        InteractableObject_FungusMessage sign = null;
        var player = InRoom(() =>
        {
            sign = Interactable<InteractableObject_FungusMessage>("Sign", 2f, "ReadSign");
            // Key trigger type means overlap alone does nothing; Z must be pressed.
            sign.type = InteractableObject.InteractionTriggerType.Key;
            ControlBlock<InteractableObjectFungusMessage>("ReadSign", sign);
        });
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.False(BalloonShown);
        // Half a second of walking is not enough to reach the sign at x 2; a further 0.6 seconds
        // is.
        Hold(KeyCode.RightArrow, 0.6f);
        Frames(2);
        Assert.True(BalloonShown);
        Assert.True(InteractionBalloon.Instance.animator.GetCurrentAnimatorStateInfo(0).IsName("signInteract"));
        // The balloon sits over the sign's x, 0.7 above it.
        Assert.Equal(new Vector3(2, 0.7f, 0), InteractionBalloon.Instance.transform.position);
        Assert.Same(sign, player.charInteract.ToInteract);

        // Z sends ReadSign, whose block takes control, and the balloon hides.
        Press(KeyCode.Z);
        Assert.False(player.isControllable);
        Assert.False(BalloonShown);
    }

    [Fact]
    public void TheHighestPriorityObjectTakesTheKeyOnlyFromItsSideAndWalkingAwayHidesTheBalloon()
    {
        InteractableObject_ShowIcon low = null, high = null;
        var player = InRoom(() =>
        {
            low = Interactable<InteractableObject_ShowIcon>("Low", 0.8f);
            // Both overlap the player, but the higher-priority one accepts input only from
            // direction 2, so nothing is selected until the player turns left.
            high = Interactable<InteractableObject_ShowIcon>("High", 0.8f).Set("priority", 1).Set("receiveInputFromDirection", 2);
        });
        Frames(3);
        Assert.Null(player.charInteract.ToInteract);
        Assert.False(BalloonShown);

        player.SetDirection(PlayerController.Direction.Left);
        Frames(2);
        Assert.Same(high, player.charInteract.ToInteract);
        Assert.True(BalloonShown);

        // Two seconds of walking left leaves both objects behind, clearing the selection and
        // hiding the balloon.
        Hold(KeyCode.LeftArrow, 2f);
        Frames(2);
        Assert.Null(player.charInteract.ToInteract);
        Assert.False(BalloonShown);
    }

    [Fact]
    public void ATouchObjectActsOnContactAndACollideTriggerSendsItsMessageOnEntering()
    {
        InteractableObject_FungusMessage trap = null;
        var player = InRoom(() =>
        {
            // The trap keeps its default trigger type, so it acts on contact without a key.
            trap = Interactable<InteractableObject_FungusMessage>("Trap", 2f, "Trap");
            ControlBlock<InteractableObjectFungusMessage>("Caught", trap);
            var alarm = Place<FungusSendMessageIfCollide>("Alarm");
            alarm.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            alarm.transform.position = new Vector3(1.5f, 0, 0);
            // The trigger reacts only to the player's box collider.
            alarm.targetCollider = PlayerController.Instance.boxCollider;
            alarm.fungusMessage = "Alarm";
            var ring = NewBlock("Ring");
            Add<SetPlayerOpacity>(ring, "{\"opacity\":0.5}");
            JsonUtility.FromJsonOverwrite("{\"message\":\"Alarm\"}", Handler<MessageReceived>(ring));
        });
        // The key stays pressed, so the player keeps walking until released.
        Engine.PressKey(KeyCode.RightArrow);
        Until(() => player.sr.color.a < 1f, 2f);
        // The alarm trigger at 1.5 fires first, near x 0.5, with control still on; the trap
        // further right takes control near x 1.
        Assert.Equal(0.5f, player.transform.position.x, 1);
        Assert.True(player.isControllable);
        Until(() => !player.isControllable, 2f);
        Assert.Equal(1f, player.transform.position.x, 1);
    }

    [Fact]
    public void AnObjectControlledFromCollisionWorksOnlyWhileItsTargetOverlapsIt()
    {
        Rigidbody2D cart = null;
        var player = InRoom(() =>
        {
            var hatch = Interactable<InteractableObject_ShowIcon>("Hatch", 0.8f);
            cart = new GameObject("Cart", typeof(BoxCollider2D)).AddComponent<Rigidbody2D>();
            cart.position = new Vector2(5, 0);
            // The hatch only works while one of these colliders overlaps it; the cart starts far
            // away at x 5.
            hatch.gameObject.AddComponent<InteractableObjectControlFromCollision>().targetColliderList = new System.Collections.Generic.List<Collider2D> { cart.GetComponent<BoxCollider2D>() };
        });
        Frames(3);
        // The player overlaps the hatch, yet no balloon shows while the cart is away.
        Assert.False(BalloonShown);
        cart.position = new Vector2(1.5f, 0);
        Frames(5);
        Assert.True(BalloonShown);
        cart.position = new Vector2(5, 0);
        Frames(3);
        Assert.False(BalloonShown);
    }

    [Fact]
    public void BirdsFlyOffWhenThePlayerComesAndAreGoneInBadWeather()
    {
        BirdBehavior bird = null;
        void Birds()
        {
            var flock = Interactable<BirdInterractController>("Birds", 1.5f);
            bird = Place<BirdBehavior>("Bird", flock.transform);
            bird.animator = bird.gameObject.AddComponent<Animator>();
            flock.birds = new[] { bird };
        }
        InRoom(Birds);
        Engine.PressKey(KeyCode.RightArrow);
        // Walking towards the flock at x 1.5 makes the bird start its idleToFly state.
        Until(() => bird.animator.GetCurrentAnimatorStateInfo(0).IsName("idleToFly"), 1f);
        Engine.ReleaseKey(KeyCode.RightArrow);
        Seconds(1f); // at 2 right and 3 up a second
        Assert.Equal(new Vector3(3.5f, 3, 0), bird.transform.position, new Vector3Comparer(0.1f));
        Seconds(2f);
        // Two seconds later the flown bird is deactivated.
        Assert.False(bird.gameObject.activeSelf);

        // Weather level 1 loads the same flock in the Rain scene with its whole flock object
        // inactive.
        GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue = 1;
        Scene("Rain", Birds);
        Assert.False(bird.transform.parent.gameObject.activeSelf);
    }

    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        readonly float tolerance;
        public Vector3Comparer(float tolerance) { this.tolerance = tolerance; }
        /// <summary>
        /// Treats vectors as equal when they are within the tolerance, e.g. (3.52, 2.95, 0) matches
        /// (3.5, 3, 0) at 0.1.
        /// </summary>
        public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude <= tolerance;
        /// <summary>
        /// A constant hash keeps every pair that Equals accepts in the same bucket, which distinct
        /// hashes could not guarantee under a tolerance.
        /// </summary>
        public int GetHashCode(Vector3 v) => 0;
    }
}
