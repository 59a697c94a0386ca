/*
 * A lazily loaded asset that maps each SpaceSay.CharSay value to a character-name asset.
 */
using UnityEngine;

[CreateAssetMenu]
public class AsftuCharacterNameLibrary : ScriptableObject
{
    public AsftuCharacterName unknown;

    [SerializeField, LabeledArray(typeof(SpaceSay.CharSay))]
    private AsftuCharacterName[] mainCharacters;

    /// <summary>
    /// The array order must match the enum order, because the enum value is used as an index. A
    /// value past the end of the array throws.
    /// </summary>
    public AsftuCharacterName GetMainCharacter(SpaceSay.CharSay character) => mainCharacters[(int) character];


    private static AsftuCharacterNameLibrary instance;

    public static AsftuCharacterNameLibrary Instance
    {
        get
        {
            // Resources.Load runs again on every access for as long as it returns null.
            if (instance == null)
            {
                instance = Resources.Load<AsftuCharacterNameLibrary>("AsftuCharacterNameLibrary");
            }

            return instance;
        }
    }
}
