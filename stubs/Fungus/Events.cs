// Stand-in for Fungus (not rebuilt): FungusManager (the persistent singleton holding the event dispatcher and
// the save manager), EventDispatcher (typed events to listeners), EventHandler (starts its block) and
// MessageReceived (starts its block when a Fungus message matches).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class FungusManager : MonoBehaviour
    {
        static FungusManager instance;

        public EventDispatcher EventDispatcher { get; private set; }
        public SaveManager SaveManager { get; private set; }

        /// <summary>Created on first use, on its own GameObject that survives scene loads.</summary>
        public static FungusManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("FungusManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<FungusManager>();
                    // Only the event dispatcher and the save manager are added to the manager's
                    // GameObject in this stub; Fungus also adds other managers there, such as
                    // CameraManager and MusicManager.
                    instance.EventDispatcher = go.AddComponent<EventDispatcher>();
                    instance.SaveManager = go.AddComponent<SaveManager>();
                }
                return instance;
            }
        }
    }

    public class EventDispatcher : MonoBehaviour
    {
        readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

        public void AddListener<T>(Action<T> listener)
        {
            if (!listeners.TryGetValue(typeof(T), out var list)) listeners[typeof(T)] = list = new List<Delegate>();
            list.Add(listener);
        }

        public void RemoveListener<T>(Action<T> listener)
        {
            if (listeners.TryGetValue(typeof(T), out var list)) list.Remove(listener);
        }

        public void Raise<T>() where T : new() => Raise(new T());

        public void Raise<T>(T evt)
        {
            if (!listeners.TryGetValue(typeof(T), out var list)) return;
            foreach (Action<T> listener in list.ToArray()) listener(evt);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EventHandlerInfoAttribute : Attribute
    {
        public EventHandlerInfoAttribute(string category, string eventHandlerName, string helpText) { }
    }

    public class EventHandler : MonoBehaviour
    {
        [SerializeField] protected Block parentBlock;

        public Block ParentBlock { get => parentBlock; set => parentBlock = value; }

        public bool ExecuteBlock() => parentBlock != null && parentBlock.GetFlowchart().ExecuteBlock(parentBlock);
        public virtual string GetSummary() => "";
    }

    public class MessageReceived : EventHandler
    {
        [SerializeField] protected string message = "";

        public virtual bool OnSendFungusMessage(string message)
        {
            if (this.message != message) return false;
            ExecuteBlock();
            return true;
        }

        public override string GetSummary() => message;
    }

    /// <summary>Named by IExecuteHandlerConfigurator only.</summary>
    public class ExecuteHandler : MonoBehaviour { }
}
