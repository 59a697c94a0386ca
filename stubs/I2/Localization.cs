// Stand-in for I2 Localization (not rebuilt): the language source is data in src/Resources (at FungusSource):
// its languages and its terms, each with one translation a language. Import_Google reaches no server: a frame
// later it reports that there is no new data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>The Resources path of the language source that the game and its Fungus flowcharts share.</summary>
        public const string FungusSource = "I2Languages";
        static LanguageSourceData Source => Resources.Load<LanguageSourceAsset>(FungusSource)?.mSource;

        /// <summary>The language terms are looked up in: its name or code. It starts as the source's first language.</summary>
        public static string CurrentLanguage { get; set; }

        public static void InitializeIfNeeded()
        {
            if (CurrentLanguage == null) CurrentLanguage = Source?.mLanguages.FirstOrDefault()?.Name;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            InitializeIfNeeded();
            var source = Source;
            Translation = source?.GetTermData(Term)?.GetTranslation(source.GetLanguageIndex(overrideLanguage ?? CurrentLanguage));
            return !string.IsNullOrEmpty(Translation);
        }
    }

    public class LanguageSourceAsset : ScriptableObject
    {
        public LanguageSourceData mSource = new LanguageSourceData();
    }

    [Serializable]
    public class LanguageData
    {
        public string Name, Code;
    }

    [Serializable]
    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        public event Action<LanguageSourceData, bool, string> Event_OnSourceUpdateFromGoogle;

        public int GetLanguageIndex(string language) => mLanguages.FindIndex(l => l.Name == language || l.Code == language);
        public TermData GetTermData(string term, bool allowCategoryMistmatch = false) => mTerms.FirstOrDefault(t => t.Term == term);

        public void Import_Google(bool ForceUpdate, bool justCheck)
        {
            var go = new GameObject("I2 Google import");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<GoogleImport>().source = this;
        }

        sealed class GoogleImport : MonoBehaviour
        {
            internal LanguageSourceData source;
            void Update()
            {
                Destroy(gameObject);
                source.Event_OnSourceUpdateFromGoogle?.Invoke(source, false, "");
            }
        }
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        /// <summary>One translation a language, in the order of the source's languages.</summary>
        public string[] Languages = new string[0];

        public string GetTranslation(int idx, string specialization = null, bool editMode = false) =>
            idx >= 0 && idx < Languages.Length ? Languages[idx] : null;
    }
}
