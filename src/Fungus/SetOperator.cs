/*
 * Six operators for setting a value: assign, negate and four arithmetic operations.
 */
namespace Fungus
{
    public enum SetOperator
    {
        Assign,
        Negate,
        Add,
        Subtract,
        Multiply,
        Divide
    }
}
