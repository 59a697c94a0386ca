/*
 * Implements a flowchart command that changes a variable owned by the global flowchart, using a
 * set operator and a boolean, integer, float or string operand. Each time the command is entered,
 * DoSetOperation looks the variable up again by varSO's key and lets the variable apply the
 * operator to the operand for its type. The command then continues whether or not anything
 * changed. String operands first have variables substituted by this command's own flowchart, and
 * GetSummary describes the operation from varSO and the operand fields alone.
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
	public class SetGlobalVariable : Command
	{
        [VariableScriptableObjectProperty(new[] { typeof(VariableBoolScriptableObject), typeof(VariableIntScriptableObject),
            typeof(VariableFloatScriptableObject), typeof(VariableStringScriptableObject) }), SerializeField]
        public VariableScriptableObject varSO;

        /// <summary>
        /// Not serialized; DoSetOperation fills it in, so it is null until the command has run
        /// once, and it keeps the last lookup if varSO is later cleared.
        /// </summary>
        protected Variable variable;

		[Tooltip("The type of math operation to be performed")]
		[SerializeField] public SetOperator setOperator;

		[Tooltip("Boolean value to set with")]
		[SerializeField] public BooleanData booleanData;

		[Tooltip("Integer value to set with")]
		[SerializeField] public IntegerData integerData;

		[Tooltip("Float value to set with")]
		[SerializeField] public FloatData floatData;

		[Tooltip("String value to set with")]
		[SerializeField] public StringDataMulti stringData;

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

        protected void Start()
		{
		}

		protected virtual void DoSetOperation()
		{
            if (varSO != null)
            {
                variable = GlobalFlowchart.GetFlowchart().GetVariable(varSO.Key);
            }

            if (variable == null)
			{
				return;
			}
				
			// Only exact type matches are handled; any other variable type leaves the global value
			// unchanged.
			if (variable.GetType() == typeof(BooleanVariable))
			{
				(variable as BooleanVariable).Apply(setOperator, booleanData.Value);
			}
			else if (variable.GetType() == typeof(IntegerVariable))
			{
				(variable as IntegerVariable).Apply(setOperator, integerData.Value);
			}
			else if (variable.GetType() == typeof(FloatVariable))
			{
				(variable as FloatVariable).Apply(setOperator, floatData.Value);
			}
			else if (variable.GetType() == typeof(StringVariable))
			{
				var stringVariable = variable as StringVariable;
				// Substitution uses the flowchart this command belongs to, not the global
				// flowchart, so tokens in the string are expanded by that flowchart before the
				// result is applied.
				var flowchart = GetFlowchart();
				stringVariable.Apply(setOperator, flowchart.SubstituteVariables(stringData.Value));
			}			
		}

		/**
         * Exposing set operator for testing.
         */
		public virtual SetOperator _SetOperator => setOperator;

		public override void OnEnter()
		{
			// Continue is called even when the lookup failed and nothing was set, so a missing
			// global variable does not stop the block.
			DoSetOperation();
			
			Continue();
		}

		public override string GetSummary()
		{
            if(varSO == null)
            {
                return "Error: Variable not selected";
            }

			var summary = varSO.Key;
			// Operators outside these six add no symbol, which leaves the key followed directly by
			// the operand; Negate is shown as =!. For example, Assign on key Coins with an integer
			// operand gives Coins = followed by the integer's description.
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

            // The operand field is chosen by varSO's type rather than by the resolved variable, so
            // the summary works in the editor before any lookup.
            if (varSO.GetType() == typeof(VariableBoolScriptableObject))
			{
				summary += booleanData.GetDescription();
			}
            else if (varSO.GetType() == typeof(VariableIntScriptableObject))
			{
				summary += integerData.GetDescription();
			}
            else if (varSO.GetType() == typeof(VariableFloatScriptableObject))
			{
				summary += floatData.GetDescription();
			}
            else if (varSO.GetType() == typeof(VariableStringScriptableObject))
			{
				summary += stringData.GetDescription();
			}

			return summary;
		}

		/// <summary>
		/// Matches only the cached variable, so before the first run this returns false for any
		/// non-null variable.
		/// </summary>
		public override bool HasReference(Variable variable) { return variable == this.variable; }

		public override Color GetButtonColor()
		{
            return new Color32(253, 253, 150, 255);
		}
	}
}
