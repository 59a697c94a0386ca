namespace Fungus
{
    /// <summary>
    /// Different options for using Fungus Modules.
    /// </summary>
    public enum FungusModuleOptions
    {
        /// <summary>
        /// UseGlobalVariables is 0 and therefore the default option.
        /// </summary>
        UseGlobalVariables,
        UseFungusVariable,
        NoFungusModule
    }
}
