namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Interface for private resources which need awareness of the scripts owning them.
    /// </summary>
    public interface IScriptPrivateResource
    {
        /// <summary>
        /// Gets the script owning this resource.
        /// </summary>
        Script OwnerScript { get; }
    }
}
