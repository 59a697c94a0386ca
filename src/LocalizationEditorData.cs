/*
 * An editable table of localized texts in which each text keeps one value per language, in the
 * same order as languageCodeList.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationEditorData
{
    public List<string> languageCodeList;
    public List<LocalizationText> texts;

    public LocalizationEditorData(List<string> languageCodeList)
    {
        this.languageCodeList = languageCodeList;
        texts = new List<LocalizationText>();
    }

    public void AddLanguage(string lang)
    {
        // Appends an empty value to every existing text so that each valueList stays as long as
        // the language list.
        languageCodeList.Add(lang);
        int textCount = texts.Count;
        for (int i = 0; i < textCount; i++)
        {
            texts[i].valueList.Add("");
        }
    }

    public LocalizationText AddText(string key, string desc = "", string baseText = "")
    {
        LocalizationText localizationText = new LocalizationText();
        localizationText.key = key;
        localizationText.desc = desc;
        // A new text gets one null slot per language, with baseText stored in the first, so the
        // first language is the base; this needs at least one language.
        localizationText.valueList = new List<string>(new string[languageCodeList.Count]);
        localizationText.valueList[0] = baseText;
        texts.Add(localizationText);
        return localizationText;
    }
}

[Serializable]
public class LocalizationText
{
    public string key;
    public string desc;
    public List<string> valueList;
}
