namespace Fungus
{
    /// <summary>
    /// Default is 0, so an unassigned field lands on the no-change case.
    /// </summary>
    public enum TextColor
    {
        /// <summary>
        /// Does not change the text color.
        /// </summary>
        Default,

        /// <summary>
        /// Adjust the text visibility.
        /// </summary>
        SetVisible,

        /// <summary>
        /// Adjust the alpha value of the text only.
        /// </summary>
        SetAlpha,

        /// <summary>
        /// Adjust the RGBA color values of the text.
        /// </summary>
        SetColor
    }
}
