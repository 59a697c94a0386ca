namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Delegate type for calling a script function from CLR code.
    /// </summary>
    public delegate object ScriptFunctionDelegate(params object[] args);

    /// <summary>
    /// Delegate type for calling a script function from CLR code, with a typed result.
    /// </summary>
    public delegate T ScriptFunctionDelegate<T>(params object[] args);
}
