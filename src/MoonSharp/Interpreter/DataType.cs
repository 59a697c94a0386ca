namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Type of a <see cref="DynValue" />
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Nil
        /// </summary>
        Nil,
        /// <summary>
        /// Void (internal use only)
        /// </summary>
        Void,
        /// <summary>
        /// Boolean
        /// </summary>
        Boolean,
        /// <summary>
        /// Number
        /// </summary>
        Number,
        /// <summary>
        /// String
        /// </summary>
        String,
        /// <summary>
        /// Function
        /// </summary>
        Function,
        /// <summary>
        /// Table
        /// </summary>
        Table,
        /// <summary>
        /// Tuple (internal use only)
        /// </summary>
        Tuple,
        /// <summary>
        /// UserData
        /// </summary>
        UserData,
        /// <summary>
        /// Thread
        /// </summary>
        Thread,
        /// <summary>
        /// Special object created by CLR callbacks.
        /// </summary>
        ClrFunction,
        /// <summary>
        /// Special value for tail call returns
        /// </summary>
        TailCallRequest,
        /// <summary>
        /// Special value for yield call returns
        /// </summary>
        YieldRequest,
    }
}
