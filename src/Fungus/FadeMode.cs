namespace Fungus
{
    /// <summary>
    /// Alpha is 0 and so is the default for an unassigned field.
    /// </summary>
    public enum FadeMode
    {
        /// <summary>
        /// Adjust the alpha value only.
        /// </summary>
        Alpha,

        /// <summary>
        /// Adjust the RGBA color values.
        /// </summary>
        Color
    }
}
