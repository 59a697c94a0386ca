/*
 * Contract for string substitution: one overload returns a string, another takes a StringBuilder
 * and returns a bool, and a StringBuilder is exposed as a property.
 */
using System.Text;

namespace Fungus
{
    public interface IStringSubstituter
    {
        string SubstituteStrings(string input);
        bool SubstituteStrings(StringBuilder input);
        StringBuilder _StringBuilder { get; }
    }
}
