namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Determines behaviour of the parser when encontering the colon operator.
    /// </summary>
    public enum ColonOperatorBehaviour
    {
        /// <summary>
        /// This should be used only for debugging purposes: fully adherent to MoonSharp 1.0-alpha, treates the expression as actually using the colon operator
        /// (which is completely bugged), and also adding an error.
        /// </summary>
        TreatAsDot,

        /// <summary>
        /// A real colon operator is not used, a simple _indexing is used; however, if the indexing fails with an IndexType.MethodCall type of security, then the colon operator
        /// is used NOT as in the vanilla Lua, but as an extension method syntax (so MyStr:xxx() is (string).xxx(MyStr). A colon operator as in standard Lua can be forced by giving
        /// parentheses around MyStr. This behaviour is not default since it's fragile behaviour, overridden in the place of standard behaviour; but it provides easier
        /// interoperation with CLR/extension methods.
        /// </summary>
        TreatAsDotOnUserData,

        /// <summary>
        /// Standard Lua behaviour
        /// </summary>
        TreatAsColon,
    }
}
