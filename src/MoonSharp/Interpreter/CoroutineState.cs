namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Enum establishing the state of a <see cref="Coroutine" />.
    /// </summary>
    public enum CoroutineState
    {
        /// <summary>
        /// The coroutine is the main coroutine
        /// </summary>
        Main,

        /// <summary>
        /// The coroutine was just created
        /// </summary>
        NotStarted,

        /// <summary>
        /// The coroutine called coroutine.yield
        /// </summary>
        Suspended,

        /// <summary>
        /// The coroutine was suspended by a yield call from outside it
        /// </summary>
        ForceSuspended,

        /// <summary>
        /// The coroutine is running
        /// </summary>
        Running,

        /// <summary>
        /// The coroutine has reached its end.
        /// </summary>
        Dead
    }
}
