namespace Fungus
{
    /// <summary>
    /// Interface for any object which needs to be updated from an older data version.
    /// </summary>
    interface IUpdateable
    {
        /// <summary>
        /// Updates the object from the old version to the new version.
        /// </summary>
        void UpdateToVersion(int oldVersion, int newVersion);
    }
}
