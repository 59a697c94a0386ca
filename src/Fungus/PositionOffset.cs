/*
 * Offset choice: none, offset to the left, or offset to the right.
 */
namespace Fungus
{
    public enum PositionOffset
    {
        None,
        OffsetLeft,
        OffsetRight
    }
}
