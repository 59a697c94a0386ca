/*
 * Asset listing the supported languages; GetLanguageIndex returns the position of the first entry
 * whose code matches exactly, or -1 when none does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

[CreateAssetMenu(fileName = "LocalizationManagerLibrary", menuName = "LocalizationManagerLibrary", order = 51)]
public class LocalizationManagerLibrary : ScriptableObject
{
    public List<LocalizationLanguageData> languageDataList;

    public int GetLanguageIndex(string language)
    {
        for (int i = 0; i < languageDataList.Count; i++)
        {
            if (languageDataList[i].code == language)
            {
                return i;
            }
        }
        return -1;
    }
}
