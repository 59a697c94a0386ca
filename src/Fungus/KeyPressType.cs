/*
 * Which key event to match: pressed down, released, or repeating.
 */
namespace Fungus
{
    public enum KeyPressType
    {
        KeyDown,
        KeyUp,
        KeyRepeat
    }
}
