/*
 * Static invocation, or dynamic invocation with a boolean, integer, float or string value.
 */
namespace Fungus
{
    public enum InvokeType
    {
        Static,
        DynamicBoolean,
        DynamicInteger,
        DynamicFloat,
        DynamicString
    }
}
