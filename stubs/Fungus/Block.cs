// Stand-in for Fungus (not rebuilt): Block, a named list of commands on a flowchart's GameObject. Running it
// enters each command in turn; the next starts when the current one calls Continue, in the same frame or later.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Block : MonoBehaviour
    {
        [SerializeField] protected string blockName = "New Block";
        [SerializeField] protected List<Command> commandList = new List<Command>();
        int executionCount, run, nextIndex;
        Command activeCommand;
        internal int branchTarget = -1;

        public string BlockName { get => blockName; set => blockName = value; }
        public List<Command> CommandList => commandList;
        ExecutionState state;
        internal bool IsExecuting() => state == ExecutionState.Executing;
        public int GetExecutionCount() => executionCount;
        public Flowchart GetFlowchart() => GetComponent<Flowchart>();

        public void StartExecution() => GetFlowchart().ExecuteBlock(this);

        public void Stop()
        {
            run++;
            state = ExecutionState.Idle;
            activeCommand = null;
        }

        internal IEnumerator Execute()
        {
            int thisRun = ++run, index = 0;
            state = ExecutionState.Executing;
            executionCount++;
            branchTarget = -1;
            int indent = 0;
            for (int i = 0; i < commandList.Count; i++)
            {
                var c = commandList[i];
                if (!c) continue;
                if (c.CloseBlock()) indent = Math.Max(indent - 1, 0);
                c.IndentLevel = indent;
                c.CommandIndex = i;
                c.ParentBlock = this;
                if (c.OpenBlock()) indent++;
            }
            while (thisRun == run && index < commandList.Count)
            {
                var command = commandList[index];
                if (!command || !command.enabled) { index++; continue; }
                activeCommand = command;
                nextIndex = -1;
                command.OnEnter();
                while (thisRun == run && nextIndex < 0) yield return null;
                index = nextIndex;
            }
            if (thisRun == run) Stop();
        }

        /// <summary>Called by Continue: only the command being executed moves the block on.</summary>
        internal void Next(Command from, int index)
        {
            if (from == activeCommand && IsExecuting()) nextIndex = Math.Max(index, 0);
        }
    }
}
