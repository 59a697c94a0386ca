/*
 * Static front end over I2 Localization. Init loads the Fungus language source and the language
 * library; until it runs, every lookup returns its key unchanged. SetActiveLanguage picks a
 * language by library index, pushes its code to Fungus and I2, refreshes every LocalizedText and
 * the Fungus Localization in the scene, and stores the code in the save data. Lookups return the
 * translation, or the key itself when none is found. StartDownloadingLanguage refreshes the source
 * from Google and clears IsDownloadingLanguage when the update event fires.
 */
using Fungus;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
    private static bool hasInitialized = false;

    public static LanguageSourceAsset languageSource;

    static string activeLanguage;
    public static string ActiveLanguage
    {
        get { return activeLanguage; }
    }

    static int activeLanguageIndex;
    public static int ActiveLanguageIndex
    {
        get { return activeLanguageIndex; }
    }

    /// <summary>
    /// Position of the active language within the I2 source, which can differ from
    /// activeLanguageIndex, its position in the library list.
    /// </summary>
    static int i2LocLanguageIndex;

    static LocalizationManagerLibrary library;

    private const string LIBRARY_RESOURCE_PATH = "LocalizationManagerLibrary";
    private const string LOCALIZATIONKEY_RESOURCE_PATH = "LocalizationKey";

    private static string missingTextString = "Localized text not found";

    public static void Init()
    {
        languageSource = Resources.Load<LanguageSourceAsset>(I2.Loc.LocalizationManager.FungusSource);
        library = Resources.Load<LocalizationManagerLibrary>(LIBRARY_RESOURCE_PATH);
        hasInitialized = true;
    }

    public static bool HasInitialized
    {
        get { return hasInitialized; }
    }

    public static LocalizationManagerLibrary Library
    {
        get { return library; }
    }

    public static bool IsDownloadingLanguage
    {
        get { return isDownloadingLanguage; }
    }

    static bool isDownloadingLanguage;

    public static int I2LocLanguageIndex
    {
        get { return i2LocLanguageIndex; }
    }

    public static void StartDownloadingLanguage()
    {
        isDownloadingLanguage = true;
        languageSource.mSource.Import_Google(true, false);
        // The handler unsubscribes itself, so each download subscribes only once.
        languageSource.mSource.Event_OnSourceUpdateFromGoogle += Event_OnSourceUpdateFromGoogle;
    }

    private static void Event_OnSourceUpdateFromGoogle(LanguageSourceData sourceData, bool ReceivedNewData, string errorMsg)
    {
        isDownloadingLanguage = false;
        languageSource.mSource.Event_OnSourceUpdateFromGoogle -= Event_OnSourceUpdateFromGoogle;
    }

    public static void SetActiveLanguage(string language)
    {
        SetActiveLanguage(library.GetLanguageIndex(language));
    }

    public static void SetActiveLanguage(int index)
    {
        // A negative index, such as the -1 that GetLanguageIndex returns for an unknown code,
        // falls back to the first library language.
        if (index < 0)
        {
            activeLanguageIndex = 0;
        }
        else
        {
            activeLanguageIndex = index;
        }

        activeLanguage = library.languageDataList[activeLanguageIndex].code;
        // I2's own index for this code, used by GetFungusLocalizedValue.
        i2LocLanguageIndex = languageSource.mSource.GetLanguageIndex(activeLanguage);

        Debug.Log("SetActiveLanguage" + activeLanguageIndex + "_" + activeLanguage);

        Fungus.SetLanguage.mostRecentLanguage = activeLanguage;
        I2.Loc.LocalizationManager.CurrentLanguage = activeLanguage;

        // Texts don't update on their own, so every LocalizedText found is refreshed;
        // FindObjectsOfType skips inactive ones, which refresh themselves in OnEnable.
        var localizedTextArray = GameObject.FindObjectsOfType<LocalizedText>();
        for (int i = 0; i < localizedTextArray.Length; i++)
        {
            var localizedText = localizedTextArray[i];
            localizedText.UpdateText();
        }

        var localization = GameObject.FindObjectOfType<Fungus.Localization>();
        if (localization != null)
        {
            localization.SetActiveLanguage(ActiveLanguage, true);
        }

        AsftuSaveManager.Instance.mainData.activeLanguage = activeLanguage;
    }

    public static LocalizationLanguageData GetActiveLanguageData()
    {
        return library.languageDataList[activeLanguageIndex];
    }

    public static string GetLocalizedGlobalValue(LocalizationGlobalKey key)
    {
        // A key K becomes the term Global/K.
        return GetLocalizedValue(LocalizationCategory.Global, key.ToString());
    }

    public static string GetLocalizedValue(LocalizationCategory category, string key)
    {
        return GetLocalizedValue(category.ToString() + "/" + key);
    }

    public static string GetLocalizedValue(LocalizationKey key)
    {
        // A null key yields an empty string without any lookup.
        if (key == null)
        {
            return "";
        }
        else
        {
            return GetLocalizedValue(key.GetId());
        }
    }

    public static string GetLocalizedValue(string key)
    {
        if (hasInitialized)
        {
            string translation;

            // Either way the caller gets a string: the translation, or the key when there is none.
            if (I2.Loc.LocalizationManager.TryGetTranslation(key, out translation, true, 0, true, false, null, null))
            {
                return translation;
            }
            else
            {
                return key;
            }
        }
        else
        {
            return key;
        }
    }

    public static string GetLocalizedValue(LocalizationGlobalKey key)
    {
        return GetLocalizedValue(key.ToString());
    }

    public static string GetFungusLocalizedValue(string sceneName, string key)
    {
        if (hasInitialized)
        {
            // Looks the term up directly in the Fungus source by I2 index; sceneName is not used.
            TermData termData = languageSource.mSource.GetTermData(key, false);
            if (termData != null)
            {
                return termData.GetTranslation(i2LocLanguageIndex, null, false);
            }
            else
            {
                return key;
            }
        }
        else
        {
            return key;
        }
    }

    public static LocalizationKey GetLocalizationKey(LocalizationGlobalKey key)
    {
        return GetLocalizationKey(key.ToString(), "LocalizationGlobalKey");
    }

    public static LocalizationKey GetLocalizationKey(string keyName, string subpath)
    {
        // For example, subpath S and name N load LocalizationKey/S/N from Resources.
        return Resources.Load<LocalizationKey>(LOCALIZATIONKEY_RESOURCE_PATH + "/" + subpath + "/" + keyName);
    }
}
