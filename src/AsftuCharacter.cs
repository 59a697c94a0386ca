/*
 * Links a scene object to a character-name asset.
 */
using UnityEngine;

public class AsftuCharacter : MonoBehaviour
{
    public AsftuCharacterName characterName;
}
