namespace Fungus
{
    /// <summary>
    /// The visibility state of the dialog box.
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// None is 0; members are stored by position, so append new ones.
        /// </summary>
        None,
        Show,
        Hide,
        Replace,
        MoveToFront
    }
}
