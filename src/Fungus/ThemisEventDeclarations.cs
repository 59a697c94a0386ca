/*
 * Declares nine Fungus event handlers that start their block when a matching message arrives
 * through the shared EventDispatcher. Each handler nests a message class and subscribes to it in
 * OnEnable, using the dispatcher from FungusManager. In OnDisable it unsubscribes and drops the
 * reference, so only enabled handlers react. Handlers differ in filtering: some run on every
 * message, some compare an object reference or NPC name from the message with an inspector field,
 * and CreditSongTime checks a time threshold.
 */
using UnityEngine;
using Fungus;

//@formatter:off
namespace Fungus
{
    //@formatter:on
    [AddComponentMenu("")]
    public class BookMenuClosed : EventHandler
    {
        /// <summary>
        /// Empty message type: the class itself is the signal, so any posted instance runs the
        /// block.
        /// </summary>
        public class Event
        {
        }

        protected EventDispatcher eventDispatcher;

        protected virtual void OnEnable()
        {
            // The dispatcher is fetched again on each enable, because OnDisable clears it.
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            eventDispatcher.AddListener<Event>(OnFungusEventCalled);
        }

        protected virtual void OnDisable()
        {
            // This must remove the same method that OnEnable added, or a disabled handler would
            // keep receiving messages.
            eventDispatcher.RemoveListener<Event>(OnFungusEventCalled);
            eventDispatcher = null;
        }

        protected virtual void OnFungusEventCalled(Event evt)
        {
            // Unfiltered: every message runs the block.
            ExecuteBlock();
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus{
    [AddComponentMenu("")]
    
    public class CreditSongTime : EventHandler
    {
        public class Event
        {
            /// <summary>
            /// Elapsed time carried by the message, compared with the handler's threshold.
            /// </summary>
            public float time;

            public Event(float time)
            {
                this.time = time;
            }
        }

        public float time; // Fungusブロック起動時間

        protected EventDispatcher eventDispatcher;//Fungusイベントディスパッチャ

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            // The subscription lasts only while the component is enabled; messages sent while it
            // is disabled are missed.
            eventDispatcher.AddListener<Event>(OnFungusEventCalled);
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<Event>(OnFungusEventCalled);
            eventDispatcher = null;
        }

        protected virtual void OnFungusEventCalled(Event evt)
        {
            // Fires on the first message whose time reaches the threshold, and only while the
            // block has never executed. e.g. with time 12.5, a message at 12.0 is ignored and 12.6
            // runs the block. Later messages are then ignored because the execution count is no
            // longer zero.
            if (ParentBlock.GetExecutionCount() == 0 && evt.time >= time)
            {
                ExecuteBlock();
            }
        }
        
        
        public override string GetSummary()
        {
            return GetMessage();
        }

        public string GetMessage()
        {
            // Shows the threshold as text, e.g. 12.5 becomes "12.5", formatted with the current
            // culture.
            return "" + time;
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus {
    
    [AddComponentMenu("")]
    public class EnterSpacedive : EventHandler
    {
        /// <summary>
        /// Empty marker message; every instance runs the block.
        /// </summary>
        public class EnterSpacediveEvent
        {
        }

        protected EventDispatcher eventDispatcher;

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            // OnEnterSpacedive関数内のEnterSpacediveEventの起動が来るまで待機する。来たら「ExecuteBlock()」する。
            eventDispatcher.AddListener<EnterSpacediveEvent>(OnEnterSpacedive);
        }

        protected virtual void OnDisable()
        {
            // Removing with the same method reference undoes the listener added in OnEnable.
            eventDispatcher.RemoveListener<EnterSpacediveEvent>(OnEnterSpacedive);
            eventDispatcher = null;
        }

        protected virtual void OnEnterSpacedive(EnterSpacediveEvent evt)
        {
            ExecuteBlock();
        }
        
        public override string GetSummary()
        {
            // Fixed summary, since this handler has no settings.
            return "EnterSpacedive";
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus{
    [AddComponentMenu("")]
    public class FinishExitSpacedive : EventHandler
    {
        public class FinishExitSpacediveEvent
        {
            public string npcName; // NPCの名前

            public FinishExitSpacediveEvent(string npcName)
            {
                this.npcName = npcName;
            }
        }

        protected EventDispatcher eventDispatcher; // Fungusイベントディスパッチャ

        /// <summary>
        /// Matched by its name string, so renaming the assigned object changes which messages this
        /// handler accepts.
        /// </summary>
        public NPCController npc; // NPCのコントローラー

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            eventDispatcher.AddListener<FinishExitSpacediveEvent>(OnExitSpacedive);
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<FinishExitSpacediveEvent>(OnExitSpacedive);
            eventDispatcher = null;
        }

        // このFungusの起動イベントが来た場合
        protected virtual void OnExitSpacedive(FinishExitSpacediveEvent evt)
        {
            // npcが与えられていて、名前がイベントの名前と一緒の場合
            // または、npcが与えられていない場合で、
            // イベントの名前が空の場合
            if (
                (npc != null && npc.name == evt.npcName) || 
                (npc == null && evt.npcName == ""))
            {
                // e.g. an npc named "Guide" runs on message name "Guide" but not "guide", since
                // string equality is case-sensitive.
                ExecuteBlock();
            }
        }

        #region Public members

        public override string GetSummary()
        {
            string name = "";
            if (npc != null)
            {
                // The summary stays empty when no npc is set.
                name += npc.name + "_FinishExitSpacedive";
            }

            return name;
        }

        #endregion
    }
}
//@formatter:off
//@formatter:on
namespace Fungus {
    
    [AddComponentMenu("")]
    public class FungusEventRaised : EventHandler
    {
        public class Event
        {
            /// <summary>
            /// The asset the message was raised for, compared by reference with target.
            /// </summary>
            public FungusEventScriptableObject eventScriptableObject;

            public Event(FungusEventScriptableObject eventScriptableObject)
            {
                this.eventScriptableObject = eventScriptableObject;
            }
        }

        public FungusEventScriptableObject target;

        protected EventDispatcher eventDispatcher;

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            eventDispatcher.AddListener<Event>(OnFungusEventCalled);
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<Event>(OnFungusEventCalled);
            eventDispatcher = null;
        }

        protected virtual void OnFungusEventCalled(Event evt)
        {
            // Reference comparison: two assets with the same name do not match, and an unset
            // target matches only messages carrying null.
            if (evt.eventScriptableObject == target)
            {
                ExecuteBlock();
            }
        }
        
        
        public override string GetSummary()
        {
            return GetMessage();
        }

        public string GetMessage()
        {
            string name = "";
            if (target != null)
            {
                // e.g. an asset named "DoorOpened" gives "DoorOpened_Raised"; an unset target
                // gives an empty summary.
                name += target.name + "_Raised";
            }

            return name;
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus {
    
    [AddComponentMenu("")]
    /// <summary>
    /// The block will execute when the Interaction Menu has close.
    /// </summary>
    public class InteractionMenuCancel : EventHandler
    {
        public class Event
        {
        }

        protected EventDispatcher eventDispatcher;

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            eventDispatcher.AddListener<Event>(OnFungusEventCalled);
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<Event>(OnFungusEventCalled);
            eventDispatcher = null;
        }

        protected virtual void OnFungusEventCalled(Event evt)
        {
            // No filter: any message of this type runs the block.
            ExecuteBlock();
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus
{
    [AddComponentMenu("")]
    /// <summary>
    /// The block will execute when entering a dimensional rift during the Dimensional Rifts Minigame.
    /// </summary>
    public class EnterDimensionalRift : EventHandler
    {
        /// <summary>
        /// Carries the rift that was entered; handlers compare it with their own rift field.
        /// </summary>
        public class EnterDimensionalRiftEvent
        {
            public MinigameRiftFinding_Rift rift;

            public EnterDimensionalRiftEvent(MinigameRiftFinding_Rift rift)
            {
                this.rift = rift;
            }
        }

        public MinigameRiftFinding_Rift rift; // どの次元の裂け目に対するものか

        protected EventDispatcher eventDispatcher;

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            // Each enabled handler registers separately, so one message can run several blocks
            // when their rift fields match.
            eventDispatcher.AddListener<EnterDimensionalRiftEvent>(OnEnterDimensionalRift);
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<EnterDimensionalRiftEvent>(OnEnterDimensionalRift);
            eventDispatcher = null;
        }

        protected virtual void OnEnterDimensionalRift(EnterDimensionalRiftEvent evt)
        {
            // Reference match on the rift; with rift unset, only messages carrying null run the
            // block.
            if (evt.rift == rift)
            {
                ExecuteBlock();
            }
        }
        
        public override string GetSummary()
        {
            if(rift != null)
            {
                return "EnterDimensionalRift_" + rift.name;
            }
            // The summary is empty when no rift is assigned.
            return "";
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus
{
    [AddComponentMenu("")]
    /// <summary>
    /// Execute when petting cat is finished.
    /// </summary>
    public class PetCatFinished : EventHandler
    {
        public class Event
        {
            /// <summary>
            /// Identifies the cat by the string-variable asset itself, not by the text it holds.
            /// </summary>
            public VariableStringScriptableObject targetVariableCatName;

            public Event(VariableStringScriptableObject targetVariableCatName)
            {
                this.targetVariableCatName = targetVariableCatName;
            }
        }
        
        public VariableStringScriptableObject targetVariableCatName; // 猫ペット終了時に起動する対象の猫の名前

        protected EventDispatcher eventDispatcher; // Fungusイベントディスパッチャ

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            eventDispatcher.AddListener<Event>(OnFungusEventCalled);
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<Event>(OnFungusEventCalled);
            eventDispatcher = null;
        }

        protected virtual void OnFungusEventCalled(Event evt)
        {
            // Compared by reference, so two assets holding the same name text still do not match.
            if (evt.targetVariableCatName == targetVariableCatName)
            {
                ExecuteBlock();
            }
        }
        
        
        public override string GetSummary()
        {
            return GetMessage();
        }

        public string GetMessage()
        {
            string name = "";
            if (targetVariableCatName != null)
            {
                // e.g. an asset named "CatA" gives "CatA_PetCatFinished".
                name += targetVariableCatName.name + "_PetCatFinished";
            }

            return name;
        }
    }
}
//@formatter:off
//@formatter:on
namespace Fungus {
    
    [AddComponentMenu("")]
    public class PrepareExitSpacedive : EventHandler
    {
        public class PrepareExitSpacediveEvent
        {
            public string npcName; // NPCの名前

            public PrepareExitSpacediveEvent(string npcName)
            {
                this.npcName = npcName;
            }
        }

        protected EventDispatcher eventDispatcher; // Fungusイベントディスパッチャ
        public NPCController npc; // NPCのコントローラー

        protected virtual void OnEnable()
        {
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            // Listens for the prepare message, a separate type from FinishExitSpacediveEvent, so
            // neither handler receives the other's messages.
            eventDispatcher.AddListener<PrepareExitSpacediveEvent>(OnExitSpacedive);
            
        }

        protected virtual void OnDisable()
        {
            eventDispatcher.RemoveListener<PrepareExitSpacediveEvent>(OnExitSpacedive);
            eventDispatcher = null;
        }

        // このFungusの起動イベントが来た場合
        protected virtual void OnExitSpacedive(PrepareExitSpacediveEvent evt)
        {
            // npcが与えられていて、名前がイベントの名前と一緒の場合
            // または、npcが与えられていない場合で、
            // イベントの名前が空の場合
            if (
                (npc != null && npc.name == evt.npcName) ||
                (npc == null && evt.npcName == ""))
            {
                ExecuteBlock();
            }
        }

        #region Public members

        public override string GetSummary()
        {
            string name = "";
            if (npc != null)
            {
                // The summary is the npc name plus "_PrepareExitSpacedive", or empty when no npc
                // is set.
                name += npc.name + "_PrepareExitSpacedive";
            }

            return name;
        }

        #endregion
    }
}
