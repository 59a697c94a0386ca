namespace Fungus
{
    /// <summary>
    /// Implement this interface to help configure ExecuteHandler components on a related GameObject.
    /// </summary>
    public interface IExecuteHandlerConfigurator
    {
        /// <summary>
        /// These configuration members are write-only; read values back through the ExecuteHandler
        /// returned by Component.
        /// </summary>
        int UpdateExecuteStartOnFrame { set; }
        int UpdateExecuteRepeatFrequency { set; }
        bool UpdateExecuteRepeat { set; }
        float TimeExecuteStartAfter { set; }
        float TimeExecuteRepeatFrequency { set; }
        bool TimeExecuteRepeat { set; }
        ExecuteHandler Component { get; }
    }
}
