using System.Text;

namespace Fungus
{
    /// <summary>
    /// Interface for any class that can handle string substitution.
    /// </summary>
    public interface ISubstitutionHandler
    {
        /// <summary>
        /// Substitutes variables and special symbols in any string before rendering in a Say node.
        /// Using a StringBuilder rather than strings for improved performance.
        /// </summary>
        bool SubstituteStrings(StringBuilder input);
    }
}
