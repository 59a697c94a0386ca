/*
 * Implements a condition that compares a variable held by the global flowchart against a fixed
 * boolean, integer, float or string value. The inspector stores a scriptable-object handle, varSO.
 * Awake uses its key to fetch the matching Variable from GlobalFlowchart. EvaluateCondition then
 * calls that variable's own Evaluate with the selected operator and the value field for its type.
 * The summary is built from varSO alone, so it can describe the condition before Awake has
 * resolved anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public abstract class GlobalVariableCondition : Condition
    {
        /// <summary>
        /// Only this handle's key is used at runtime; its concrete type decides which value field
        /// GetSummary reads.
        /// </summary>
        [VariableScriptableObjectProperty(new[] { typeof(VariableBoolScriptableObject), typeof(VariableIntScriptableObject),
            typeof(VariableFloatScriptableObject), typeof(VariableStringScriptableObject) }), SerializeField]
        public VariableScriptableObject varSO;

        [Tooltip("The type of comparison to be performed"), SerializeField]
        protected CompareOperator compareOperator;

        /// <summary>
        /// Serialized, but replaced in Awake whenever varSO is set, so once the object is awake
        /// this normally holds the resolved global variable.
        /// </summary>
        [Tooltip("Variable to use in expression"), VariableProperty(
            typeof(BooleanVariable),
            typeof(IntegerVariable),
            typeof(FloatVariable),
            typeof(StringVariable)
        )]
        [SerializeField]
        protected Variable variable;

        [Tooltip("Boolean value to compare against"), SerializeField]
        protected BooleanData booleanData;

        [Tooltip("Integer value to compare against"), SerializeField]
        public IntegerData integerData;

        [Tooltip("Float value to compare against"), SerializeField]
        public FloatData floatData;

        [Tooltip("String value to compare against"), SerializeField]
        public StringDataMulti stringData;

        /// <summary>
        /// Dictionary of compare operators allowed for a given variable type.
        /// </summary>
        public static readonly Dictionary<Type, CompareOperator[]> operatorsByVariableType = 
            new  Dictionary<Type, CompareOperator[]>
            {
                {typeof(VariableBoolScriptableObject), BooleanVariable.compareOperators },
                {typeof(VariableIntScriptableObject), IntegerVariable.compareOperators },
                {typeof(VariableFloatScriptableObject), FloatVariable.compareOperators },
                {typeof(VariableStringScriptableObject), StringVariable.compareOperators },
            };

        private void Awake()
        {
            // When varSO is null the serialized variable is left as it is, and EvaluateCondition
            // and HasNeededProperties work on that.
            if (varSO != null)
            {
                variable = GlobalFlowchart.GetFlowchart().GetVariable(varSO.Key);
            }
        }

        protected override bool EvaluateCondition()
        {
            // A null variable, whether nothing was selected or nothing was resolved, makes the
            // condition false instead of throwing.
            if (variable == null)
            {
                return false;
            }

            var result = false;

            // Types are matched exactly with GetType, not with is, so a subclass of one of the
            // four variable types falls through every branch and the result stays false.
            if (variable.GetType() == typeof(BooleanVariable))
            {
                result = (variable as BooleanVariable).Evaluate(compareOperator, booleanData.Value);
            }
            else if (variable.GetType() == typeof(IntegerVariable))
            {
                result = (variable as IntegerVariable).Evaluate(compareOperator, integerData.Value);
            }
            else if (variable.GetType() == typeof(FloatVariable))
            {
                result = (variable as FloatVariable).Evaluate(compareOperator, floatData.Value);
            }
            else if (variable.GetType() == typeof(StringVariable))
            {
                result = (variable as StringVariable).Evaluate(compareOperator, stringData.Value);
            }

            return result;
        }

        /// <summary>
        /// Checks the resolved variable rather than varSO, so before Awake runs this reports
        /// whatever the serialized field holds.
        /// </summary>
        protected override bool HasNeededProperties()
        {
            return variable != null;
        }

        /**
         * Exposing for testing.
         */
        public virtual CompareOperator _CompareOperator => compareOperator;

        public override string GetSummary()
        {
            if(varSO == null)
            {
                return "Error: No variable selected";
            }

            // For example, key Score, a comparison operator and integer value 10 give the key, the
            // operator's description and the value's description, separated by single spaces.
            var summary = varSO.Key + " ";
            summary += Condition.GetOperatorDescription(compareOperator);
            summary += " ";

            var variableType = varSO.GetType();

            if (variableType == typeof(VariableBoolScriptableObject))
            {
                summary += booleanData.GetDescription();
            }
            else if (variableType == typeof(VariableIntScriptableObject))
            {
                summary += integerData.GetDescription();
            }
            else if (variableType == typeof(VariableFloatScriptableObject))
            {
                summary += floatData.GetDescription();
            }
            else if (variableType == typeof(VariableStringScriptableObject))
            {
                summary += stringData.GetDescription();
            }

            return summary;
        }

        /// <summary>
        /// Compares against the resolved variable, so after Awake the reference that is matched is
        /// the global variable, not varSO.
        /// </summary>
        public override bool HasReference(Variable variable) { return variable == this.variable; }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
