// Stand-in for the MoonSharp Lua interpreter (not rebuilt): the script type that src's IScriptPrivateResource
// names. src declares the rest of the namespace; no Lua runs.
namespace MoonSharp.Interpreter
{
    public class Script { }
}
