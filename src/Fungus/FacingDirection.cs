/*
 * Holds a facing direction of left or right, or None for neither.
 */
namespace Fungus
{
    public enum FacingDirection
    {
        None,
        Left,
        Right
    }
}
