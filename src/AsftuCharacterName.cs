/*
 * A character asset whose display name is looked up from its asset name.
 */
using UnityEngine;

[CreateAssetMenu, DisallowMultipleComponent]
public class AsftuCharacterName : ScriptableObject
{
    public string GetName()
    {
        return GetName(name);
    }

    /// <summary>
    /// Only the six listed names are localized from the Character category. Any other string
    /// returns an empty string.
    /// </summary>
    public static string GetName(string character)
    {
        if (character == "Atma" || character == "Raya" || character == "Nirmala" || character == "Marin" || character == "Lulu" || character == "Erik")
            return LocalizationManager.GetLocalizedValue(LocalizationCategory.Character, character);

        return "";
    }
}
