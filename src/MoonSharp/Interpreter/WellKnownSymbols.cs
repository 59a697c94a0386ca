namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Names of well-known symbols
    /// </summary>
    public static class WellKnownSymbols
    {
        /// <summary>
        /// The name of the "..." symbol
        /// </summary>
        public const string VARARGS = "...";

        /// <summary>
        /// The symbol of _ENV
        /// </summary>
        public const string ENV = "_ENV";
    }
}
