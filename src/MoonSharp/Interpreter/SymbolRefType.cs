namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Type of symbol
    /// </summary>
    public enum SymbolRefType
    {
        /// <summary>
        /// A local scoped variable
        /// </summary>
        Local,
        /// <summary>
        /// An upvalue in a closure
        /// </summary>
        Upvalue,
        /// <summary>
        /// A global or _ENV relative variable
        /// </summary>
        Global,
        /// <summary>
        /// The default _ENV upvalue
        /// </summary>
        DefaultEnv,
    }
}
