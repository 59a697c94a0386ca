namespace Fungus
{
    /// <summary>
    /// Execution state of a flowchart object.
    /// </summary>
    public enum ExecutionState
    {
        /// <summary>
        /// Idle is 0, so a fresh field reads as not executing.
        /// </summary>
        Idle,
        Executing,
    }
}
