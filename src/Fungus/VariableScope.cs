/*
 * Variable visibility levels: private, public or global.
 */
namespace Fungus
{
    public enum VariableScope
    {
        Private,
        Public,
        Global
    }
}
