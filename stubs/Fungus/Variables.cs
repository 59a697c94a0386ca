// Stand-in for Fungus (not rebuilt): flowchart variables (components keyed by name), their set and compare
// operators, the *Data fields that hold either a literal or a reference to a variable, and StringVar.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using UnityEngine;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class VariableInfoAttribute : Attribute
    {
        /// <summary>
        /// The arguments are dropped here. In Fungus the attribute keeps them as Category,
        /// VariableType and Order for its editor's list of variable types.
        /// </summary>
        public VariableInfoAttribute(string category, string variableType, int order = 0) { }
    }

    public sealed class VariablePropertyAttribute : PropertyAttribute
    {
        /// <summary>
        /// The types are dropped here. In Fungus the attribute keeps them as VariableTypes, which
        /// limit the variables its inspector offers for the field.
        /// </summary>
        public VariablePropertyAttribute(params Type[] variableTypes) { }
    }

    public abstract class Variable : MonoBehaviour
    {
        [SerializeField] protected VariableScope scope;
        [SerializeField] protected string key = "";

        public VariableScope Scope { get => scope; set => scope = value; }
        public string Key { get => key; set => key = value; }
        public abstract object GetValue();
        public abstract object GetStartValue();
        internal abstract void OnReset();
        /// <summary>Sets the value from its invariant text form, as SaveManager keeps it.</summary>
        internal abstract void Restore(string text);
    }

    public abstract class VariableBase<T> : Variable
    {
        [SerializeField] protected T value;
        bool started;
        T startValue;

        public T Value { get => value; set => this.value = value; }
        public T StartValue { get => startValue; set { startValue = value; started = true; } }
        public bool IsConst { get; set; }
        public override object GetValue() => value;
        public override object GetStartValue() => startValue;
        internal override void OnReset() => value = startValue;

        // The value a scene gives a variable is where a reset returns it to, unless StartValue was set.
        void Awake() { if (!started) startValue = value; }

        internal override void Restore(string text) => value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);

        public virtual void Apply(SetOperator setOperator, T operand)
        {
            if (setOperator == SetOperator.Assign) Value = operand;
            else Debug.LogError("The " + setOperator + " set operator is not valid for " + GetType().Name);
        }

        /// <summary>
        /// Here the base handles the order comparisons for every T through
        /// Comparer&lt;T&gt;.Default. In Fungus the base handles only Equals and NotEquals and logs
        /// an error for the rest, and the numeric variables add ordering.
        /// </summary>
        public virtual bool Evaluate(CompareOperator compareOperator, T operand)
        {
            bool equal = EqualityComparer<T>.Default.Equals(value, operand);
            int order = Comparer<T>.Default.Compare(value, operand);
            switch (compareOperator)
            {
                case CompareOperator.Equals: return equal;
                case CompareOperator.NotEquals: return !equal;
                case CompareOperator.LessThan: return order < 0;
                case CompareOperator.GreaterThan: return order > 0;
                case CompareOperator.LessThanOrEquals: return order <= 0;
                default: return order >= 0;
            }
        }

        internal static readonly CompareOperator[] equality = { CompareOperator.Equals, CompareOperator.NotEquals };
        internal static readonly CompareOperator[] allCompare = (CompareOperator[])Enum.GetValues(typeof(CompareOperator));
        internal static readonly SetOperator[] arithmetic = { SetOperator.Assign, SetOperator.Add, SetOperator.Subtract, SetOperator.Multiply, SetOperator.Divide };

        internal static N Arithmetic<N>(SetOperator setOperator, N left, N right) where N : INumber<N>
        {
            switch (setOperator)
            {
                case SetOperator.Add: return left + right;
                case SetOperator.Subtract: return left - right;
                case SetOperator.Multiply: return left * right;
                case SetOperator.Divide: return left / right;
                default: return right;
            }
        }
    }

    public class BooleanVariable : VariableBase<bool>
    {
        public static readonly CompareOperator[] compareOperators = equality;
        public static readonly SetOperator[] setOperators = { SetOperator.Assign, SetOperator.Negate };
        public override void Apply(SetOperator setOperator, bool operand)
        {
            if (setOperator == SetOperator.Negate) Value = !operand;
            else base.Apply(setOperator, operand);
        }
    }

    public class IntegerVariable : VariableBase<int>
    {
        public static readonly CompareOperator[] compareOperators = allCompare;
        public static readonly SetOperator[] setOperators = arithmetic;
        public override void Apply(SetOperator setOperator, int operand) => Value = Arithmetic(setOperator, Value, operand);
    }

    public class FloatVariable : VariableBase<float>
    {
        public static readonly CompareOperator[] compareOperators = allCompare;
        public static readonly SetOperator[] setOperators = arithmetic;
        public override void Apply(SetOperator setOperator, float operand) => Value = Arithmetic(setOperator, Value, operand);
    }

    public class StringVariable : VariableBase<string>
    {
        public static readonly CompareOperator[] compareOperators = equality;
        public static readonly SetOperator[] setOperators = { SetOperator.Assign };
    }

    public class SpriteVariable : VariableBase<Sprite> { }

    [Serializable]
    public struct BooleanData
    {
        [VariableProperty(typeof(BooleanVariable))] public BooleanVariable booleanRef;
        public bool booleanVal;
        public BooleanData(bool v) { booleanVal = v; booleanRef = null; }
        /// <summary>
        /// This Value is read-only, as are those of FloatData, StringData, StringDataMulti and
        /// SpriteData. In Fungus each of them also has a setter, like IntegerData's below.
        /// </summary>
        public bool Value => booleanRef == null ? booleanVal : booleanRef.Value;
        public static implicit operator bool(BooleanData data) => data.Value;
        public string GetDescription() => booleanRef == null ? booleanVal.ToString() : booleanRef.Key;
    }

    [Serializable]
    public struct IntegerData
    {
        [VariableProperty(typeof(IntegerVariable))] public IntegerVariable integerRef;
        public int integerVal;
        public int Value
        {
            get => integerRef == null ? integerVal : integerRef.Value;
            set { if (integerRef == null) integerVal = value; else integerRef.Value = value; }
        }
        public string GetDescription() => integerRef == null ? integerVal.ToString() : integerRef.Key;
        public static implicit operator int(IntegerData data) => data.Value;
    }

    [Serializable]
    public struct FloatData
    {
        [VariableProperty(typeof(FloatVariable))] public FloatVariable floatRef;
        public float floatVal;
        public FloatData(float v) { floatVal = v; floatRef = null; }
        public float Value => floatRef == null ? floatVal : floatRef.Value;
        public string GetDescription() => floatRef == null ? floatVal.ToString(CultureInfo.InvariantCulture) : floatRef.Key;
    }

    [Serializable]
    public struct StringData
    {
        [VariableProperty(typeof(StringVariable))] public StringVariable stringRef;
        public string stringVal;
        public string Value => stringRef == null ? stringVal : stringRef.Value;
    }

    /// <summary>StringData shown as a multi-line text box in the editor.</summary>
    [Serializable]
    public struct StringDataMulti
    {
        [VariableProperty(typeof(StringVariable))] public StringVariable stringRef;
        [TextArea(1, 10)] public string stringVal;
        public string Value => stringRef == null ? stringVal : stringRef.Value;
        public string GetDescription() => stringRef == null ? "\"" + stringVal + "\"" : stringRef.Key;
    }

    [Serializable]
    public struct SpriteData
    {
        [VariableProperty(typeof(SpriteVariable))] public SpriteVariable spriteRef;
        public Sprite spriteVal;
        public Sprite Value => spriteRef == null ? spriteVal : spriteRef.Value;
    }

    /// <summary>A variable's key and value as text, as saved.</summary>
    [Serializable]
    public class StringVar
    {
        public string Key;
        public string Value;
    }
}
