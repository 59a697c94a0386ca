/*
 * Contract for objects that expose standard text, a description and a string ID; only the standard
 * text can also be set.
 */
namespace Fungus
{
    public interface ILocalizable
    {
        string GetStandardText();
        void SetStandardText(string standardText);
        string GetDescription();
        string GetStringId();
    }
}
