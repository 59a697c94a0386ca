using System;

namespace MoonSharp.Interpreter
{
    /// <summary>
    /// Enumerator for library modules.
    /// </summary>
    [Flags]
    public enum CoreModules
    {
        /// <summary>
        /// No core functions.
        /// </summary>
        None = 0,

        /// <summary>
        /// The print, type and _tonumber functions.
        /// </summary>
        Basic = 0x0040,

        /// <summary>
        /// The constants like math.huge, etc. This is a pseudo-module as it does not actually map to a library (which does not exists in native Lua either).
        /// </summary>
        GlobalConsts = 0x0001,

        /// <summary>
        /// The ipairs and pairs functions.
        /// </summary>
        TableIterators = 0x0002,

        /// <summary>
        /// The getmetatable and setmetatable functions.
        /// </summary>
        Metatables = 0x0004,

        /// <summary>
        /// The string.* functions.
        /// </summary>
        String = 0x0008,

        /// <summary>
        /// The load and loadstring functions. 
        /// </summary>
        LoadMethods = 0x0010,

        /// <summary>
        /// The table.* functions.
        /// </summary>
        Table = 0x0020,

        /// <summary>
        /// The error, error and pcall functions.
        /// </summary>
        ErrorHandling = 0x0080,

        /// <summary>
        /// The math.* functions.
        /// </summary>
        Math = 0x0100,

        /// <summary>
        /// The coroutine.* functions.
        /// </summary>
        Coroutine = 0x0200,

        /// <summary>
        /// The bit32.* functions.
        /// </summary>
        Bit32 = 0x0400,

        /// <summary>
        /// The os.time, os.clock and os.difftime functions.
        /// </summary>
        OS_Time = 0x0800,

        /// <summary>
        /// The os.date and os.exit functions.
        /// </summary>
        OS_System = 0x1000,

        /// <summary>
        /// The IO library emulation.
        /// </summary>
        IO = 0x2000,

        /// <summary>
        /// The debug.debug function.
        /// </summary>
        Debug = 0x4000,

        /// <summary>
        /// The funcitons needed for dynamic userdata type support.
        /// </summary>
        Dynamic = 0x8000,

        /// <summary>
        /// The functions for json serialization/deserialization.
        /// </summary>
        Json = 0x10000,

        /// <summary>
        /// A "reasonable" preset of libraries providing _most_ of the C# "missing" functions while trying to hide away as dangerous functions
        /// as possible. NB: the print function is not included (even though basic.* functions are included) since it can be redefined based on security concerns.
        /// </summary>
        Preset_HardSandbox = GlobalConsts | Basic | Table | TableIterators | String | Bit32 | Math,

        /// <summary>
        /// A softer sandbox preset, adding metatables, error handling, coroutines, time, dynamic and json support.
        /// </summary>
        Preset_SoftSandbox = Preset_HardSandbox | Metatables | ErrorHandling | Coroutine | OS_Time | Dynamic | Json,

        /// <summary>
        /// The default core modules in MoonSharp. This is the same as the SoftSandbox preset + LoadMethods, OS_System and IO.
        /// </summary>
        Preset_Default = Preset_SoftSandbox | LoadMethods | OS_System | IO,

        /// <summary>
        /// A preset of libraries providing _all_ the available functions (as of Lua 5.1)
        /// </summary>
        Preset_Complete = Preset_Default | Debug,
    }
}
