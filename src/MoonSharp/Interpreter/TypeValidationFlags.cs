using System;

namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Flags used for argument validation in CheckUserDataType
    /// </summary>
    [Flags]
    public enum TypeValidationFlags
    {
        None = 0,
        AllowNil = 1,
        AutoConvert = 2,

        /// <summary>
        /// Default equals AutoConvert alone and does not include AllowNil.
        /// </summary>
        Default = AutoConvert,
    }
}
