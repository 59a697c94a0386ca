// Stand-in for Fungus (not rebuilt): Command, the base of every flowchart verb, and Condition with Fungus's
// If/ElseIf/Else/End flow and the Else and End commands. Indent levels follow OpenBlock/CloseBlock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName, string helpText, int priority = 0) { }
    }

    public abstract class Command : MonoBehaviour
    {
        [SerializeField] protected int itemId = -1;
        internal int IndentLevel, CommandIndex;

        public Block ParentBlock { get; internal set; }
        public Flowchart GetFlowchart() => GetComponent<Flowchart>();
        public string GetFlowchartLocalizationId() => GetFlowchart().name;
        internal int ItemId { get => itemId; set => itemId = value; }

        public virtual void OnEnter() { }
        public virtual void Continue() => Continue(CommandIndex + 1);
        public void Continue(int nextCommandIndex) => ParentBlock?.Next(this, nextCommandIndex);

        public virtual string GetSummary() => "";
        public virtual Color GetButtonColor() => Color.white;
        public virtual bool HasReference(Variable variable) => false;
        public virtual void GetConnectedBlocks(ref List<Block> connectedBlocks) { }
        public virtual void OnCommandAdded(Block parentBlock) { }
        public virtual bool OpenBlock() => false;
        public virtual bool CloseBlock() => false;

        /// <summary>Goes on past the End that closes this command's indent level (or past the block's end).</summary>
        internal void SkipToEnd()
        {
            var list = ParentBlock.CommandList;
            for (int i = CommandIndex + 1; i < list.Count; i++)
            {
                if (list[i].IndentLevel > IndentLevel) continue;
                Continue(list[i] is End && list[i].IndentLevel == IndentLevel ? i + 1 : i);
                return;
            }
            Continue(list.Count);
        }
    }

    public abstract class Condition : Command
    {
        protected abstract bool EvaluateCondition();
        protected virtual bool HasNeededProperties() => true;
        protected virtual bool IsElseIf => false;
        public override bool OpenBlock() => true;

        public override void OnEnter()
        {
            // An ElseIf reached by running off the end of a taken branch skips the rest of the chain.
            if (IsElseIf && ParentBlock.branchTarget != CommandIndex) { SkipToEnd(); return; }
            ParentBlock.branchTarget = -1;
            if (HasNeededProperties() && EvaluateCondition()) Continue();
            else NextBranch();
        }

        /// <summary>Jumps to the next ElseIf (which then evaluates), into the Else, or to the End of this level.</summary>
        void NextBranch()
        {
            var list = ParentBlock.CommandList;
            for (int i = CommandIndex + 1; i < list.Count; i++)
            {
                var c = list[i];
                if (c.IndentLevel > IndentLevel) continue;
                bool sameLevel = c.IndentLevel == IndentLevel;
                if (sameLevel && c is Else) { Continue(i + 1); return; }
                if (sameLevel && c is Condition condition && condition.IsElseIf) ParentBlock.branchTarget = i;
                Continue(i);
                return;
            }
            Continue(list.Count);
        }

        public static string GetOperatorDescription(CompareOperator compareOperator)
        {
            switch (compareOperator)
            {
                case CompareOperator.Equals: return "==";
                case CompareOperator.NotEquals: return "!=";
                case CompareOperator.LessThan: return "<";
                case CompareOperator.GreaterThan: return ">";
                case CompareOperator.LessThanOrEquals: return "<=";
                default: return ">=";
            }
        }
    }

    /// <summary>Reached after a taken branch: skips to the End. A false condition jumps past it instead.</summary>
    public class Else : Command
    {
        public override void OnEnter() => SkipToEnd();
        public override bool OpenBlock() => true;
        public override bool CloseBlock() => true;
    }

    public class End : Command
    {
        public override void OnEnter() => Continue();
        public override bool CloseBlock() => true;
    }
}
