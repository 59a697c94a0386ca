// Stand-in for Fungus (not rebuilt): Flowchart, the component holding blocks, commands and variables on one
// GameObject. It starts and stops blocks, reads and writes its variables, substitutes {$key} in text and
// delivers Fungus messages to the MessageReceived handlers.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour, ISubstitutionHandler
    {
        [SerializeField] protected List<Variable> variables = new List<Variable>();
        static readonly Regex variableTag = new Regex(@"\{\$([^{}]*)\}");

        /// <summary>Collects the variable components a scene placed beside it, and numbers unnumbered commands.</summary>
        protected virtual void Awake()
        {
            variables.AddRange(GetComponents<Variable>().Where(v => !variables.Contains(v)));
            var commands = GetComponents<Command>();
            int next = commands.Select(c => c.ItemId).DefaultIfEmpty(-1).Max() + 1;
            // Only commands with a negative id get a new number here; Fungus also gives a fresh id
            // to any block or command whose id repeats one already used.
            foreach (var c in commands.Where(c => c.ItemId < 0)) c.ItemId = next++;
        }

        Block FindBlock(string blockName) => GetComponents<Block>().FirstOrDefault(b => b.BlockName == blockName);
        public bool HasBlock(string blockName) => FindBlock(blockName) != null;
        public string GetI2LocID() => gameObject.scene.name;

        public bool ExecuteBlock(string blockName)
        {
            var block = FindBlock(blockName);
            if (block == null) { Debug.LogError("Block " + blockName + " does not exist"); return false; }
            return ExecuteBlock(block);
        }

        public bool ExecuteIfHasBlock(string blockName) => HasBlock(blockName) && ExecuteBlock(blockName);

        public bool ExecuteBlock(Block block)
        {
            // A null block gives false quietly in this stub, while Fungus logs an error; nor is
            // the block checked to belong to this flowchart's GameObject, as Fungus does.
            if (block == null || !isActiveAndEnabled) return false;
            if (block.IsExecuting()) { Debug.LogWarning("Block " + block.BlockName + " is already executing"); return false; }
            block.StartCoroutine(block.Execute());
            return true;
        }

        public void StopBlock(string blockName) => FindBlock(blockName)?.Stop();
        public void StopAllBlocks() { foreach (var b in GetComponents<Block>()) b.Stop(); }

        public virtual void Reset(bool resetCommands, bool resetVariables)
        {
            // Only the execution counts of Say commands are cleared here; Fungus calls OnReset on
            // every command of the flowchart.
            if (resetCommands) foreach (var say in GetComponents<Say>()) say.executionCount = 0;
            if (resetVariables) foreach (var v in variables) v.OnReset();
        }

        internal List<Variable> Variables => variables;
        public Variable GetVariable(string key) => variables.FirstOrDefault(v => v != null && v.Key == key);
        public T GetVariable<T>(string key) where T : Variable => GetVariable(key) as T;

        T Get<T>(string key)
        {
            var v = GetVariable<VariableBase<T>>(key);
            if (v == null) Debug.LogWarning("Variable " + key + " not found");
            return v == null ? default : v.Value;
        }

        void Set<T>(string key, T value)
        {
            var v = GetVariable<VariableBase<T>>(key);
            if (v == null) Debug.LogWarning("Variable " + key + " not found");
            else v.Value = value;
        }

        public int GetIntegerVariable(string key) => Get<int>(key);
        public bool GetBooleanVariable(string key) => Get<bool>(key);
        public void SetIntegerVariable(string key, int value) => Set(key, value);
        public void SetFloatVariable(string key, float value) => Set(key, value);
        public void SetBooleanVariable(string key, bool value) => Set(key, value);
        public void SetStringVariable(string key, string value) => Set(key, value);

        /// <summary>Replaces each {$key} by the value of this flowchart's variable, else a public one of another flowchart.</summary>
        public bool SubstituteStrings(StringBuilder input)
        {
            var text = input.ToString();
            var result = variableTag.Replace(text, m =>
            {
                var key = m.Groups[1].Value;
                var v = GetVariable(key) ?? FindObjectsOfType<Flowchart>().Select(f => f.GetVariable(key)).FirstOrDefault(x => x != null && x.Scope == VariableScope.Public);
                return v == null ? m.Value : v.GetValue()?.ToString();
            });
            input.Clear().Append(result);
            return result != text;
        }

        public string SubstituteVariables(string input)
        {
            var sb = new StringBuilder(input);
            SubstituteStrings(sb);
            return sb.ToString();
        }

        bool SendFungusMessage(string message)
        {
            bool taken = false;
            foreach (var handler in GetComponents<MessageReceived>())
                if (handler.isActiveAndEnabled) taken |= handler.OnSendFungusMessage(message);
            return taken;
        }

        /// <summary>Sends a message to every active flowchart; true when a handler took it.</summary>
        public static bool BroadcastFungusMessage(string message)
        {
            bool taken = false;
            foreach (var flowchart in FindObjectsOfType<Flowchart>()) taken |= flowchart.SendFungusMessage(message);
            return taken;
        }
    }
}

namespace Fungus.Extensions { }
