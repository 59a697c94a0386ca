/*
 * Implements a command that applies a set operator to a local flowchart variable, using the
 * current value of a global flowchart variable as the operand. On each entry DoSetOperation
 * resolves the global variable by globalVariableSO's key and requires both variables to be of
 * exactly the same type. It then lets the local variable apply the operator. Any failed check
 * skips the change, and the command continues in every case. The summary shows the local key, the
 * operator and the global key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// Sets the value of a boolean, integer, decimal or string variable. 
	/// </summary>
	[AddComponentMenu("")]
	public class SetLocalVariableFromGlobalVariable : Command
	{
        /// <summary>
        /// The target of the operation, and the only variable that HasReference reports.
        /// </summary>
        [Tooltip("The variable whos value will be set"), VariableProperty(
			typeof(BooleanVariable),
			typeof(IntegerVariable),
			typeof(FloatVariable),
			typeof(StringVariable)
		)]
        [SerializeField]
        protected Variable localVariable;

        [VariableScriptableObjectProperty(new[] { typeof(VariableBoolScriptableObject), typeof(VariableIntScriptableObject),
            typeof(VariableFloatScriptableObject), typeof(VariableStringScriptableObject) }), SerializeField]
        public VariableScriptableObject globalVariableSO;

        /// <summary>
        /// Cache of the last lookup; it is not serialized and is left unchanged when
        /// globalVariableSO is null, so an earlier lookup is reused.
        /// </summary>
        protected Variable globalVariable;

		[Tooltip("The type of math operation to be performed")]
		[SerializeField] protected SetOperator setOperator;

		protected virtual void DoSetOperation()
		{
			if (localVariable == null)
			{
				return;
			}

            if (globalVariableSO != null)
            {
                globalVariable = GlobalFlowchart.GetFlowchart().GetVariable(globalVariableSO.Key);
            }

			if (globalVariable == null)
			{
				return;
			}

			// Exact type equality is required, so an integer global cannot feed a float local;
			// such mismatches are ignored without any message.
			if (localVariable.GetType() != globalVariable.GetType())
			{
				return;
			}
				
			// Only the local variable is modified; the global variable's Value is only read.
			if (localVariable.GetType() == typeof(BooleanVariable))
			{
				(localVariable as BooleanVariable).Apply(setOperator, (globalVariable as BooleanVariable).Value);
			}
			else if (localVariable.GetType() == typeof(IntegerVariable))
			{
				(localVariable as IntegerVariable).Apply(setOperator, (globalVariable as IntegerVariable).Value);
			}
			else if (localVariable.GetType() == typeof(FloatVariable))
			{
				(localVariable as FloatVariable).Apply(setOperator, (globalVariable as FloatVariable).Value);
			}
			else if (localVariable.GetType() == typeof(StringVariable))
			{
				(localVariable as StringVariable).Apply(setOperator, (globalVariable as StringVariable).Value);
			}			
		}

		/**
         * Exposing set operator for testing.
         */
		public virtual SetOperator _SetOperator => setOperator;

		public override void OnEnter()
		{
			// Continue runs even when one of the checks above skipped the change.
			DoSetOperation();
			
			Continue();
		}

        /// <summary>
        /// Dictionary of set operations allowed for a given variable type.
        /// </summary>
        public static readonly Dictionary<Type, SetOperator[]> operatorsByVariableType =
            new Dictionary<Type, SetOperator[]>
            {
                {typeof(VariableBoolScriptableObject), BooleanVariable.setOperators },
                {typeof(VariableIntScriptableObject), IntegerVariable.setOperators },
                {typeof(VariableFloatScriptableObject), FloatVariable.setOperators },
                {typeof(VariableStringScriptableObject), StringVariable.setOperators },
            };

		public override string GetSummary()
		{
			if (localVariable == null)
			{
				return "Error: Variable not selected";
			}

			// For example, local Health, operator Subtract and global Damage give Health -=
			// Damage; with no global selected, the summary ends after the operator symbol.
			var summary = localVariable.Key;

			switch (setOperator)
			{
			case SetOperator.Assign:
				summary += " = ";
				break;
			case SetOperator.Negate:
				summary += " =! ";
				break;
			case SetOperator.Add:
				summary += " += ";
				break;
			case SetOperator.Subtract:
				summary += " -= ";
				break;
			case SetOperator.Multiply:
				summary += " *= ";
				break;
			case SetOperator.Divide:
				summary += " /= ";
				break;
			}

            if (globalVariableSO != null)
            {
                summary += globalVariableSO.Key;
            }
			
			return summary;
		}

		/// <summary>
		/// Only the local variable counts as a reference; the global one is never reported.
		/// </summary>
		public override bool HasReference(Variable variable) { return variable == localVariable; }

		public override Color GetButtonColor()
		{
            return new Color32(253, 253, 150, 255);
		}
	}
}
