#pragma warning disable 1591

namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Describes how the standard userdata interop system (AutoDescribING) will describe a CLR type
    /// </summary>
    public enum InteropAccessMode
    {
        /// <summary>
        /// This is a slower path which directly uses reflection
        /// </summary>
        Reflection,
        /// <summary>
        /// This path resolve accesses via reflection (types are described on first access - without background optimizations), but then used cached info
        /// </summary>
        LazyOptimized,
        /// <summary>
        /// This path resolve accesses via reflection but then recompiles all reflection metadata into lambda expression trees
        /// </summary>
        Preoptimized,
        /// <summary>
        /// This path will recompile accesses in the background, gradually optimizing with minimal performance impact.
        /// </summary>
        BackgroundOptimized,
        /// <summary>
        /// This path user-provided IUserDataDescriptors as they are (no extra analysis is performed)
        /// </summary>
        Hardwired,
        /// <summary>
        /// This path hides all members from the CLR type except the explicitly and whitelisted ones
        /// </summary>
        HideMembers,
        /// <summary>
        /// This path provides a placeholder instead of the described type - avoiding any CLR reflection.
        /// </summary>
        NoReflectionAllowed,
        /// <summary>
        /// Uses the default access mode.
        /// </summary>
        Default,
    }
}
