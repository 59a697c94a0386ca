/*
 * A key-to-text map for one language code. AddText overwrites a duplicate key. GetText logs an
 * error and returns the literal KEY NOT FOUND for a missing key, so callers can check HasKey
 * first.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Fungus;

public class LocalizedTextDictionary
{
    string languageCode;
    public Dictionary<string, string> dictionary;

    public LocalizedTextDictionary(string langCode)
    {
        languageCode = langCode;

        dictionary = new Dictionary<string, string>();
    }

    public void AddText(string key, string text)
    {
        dictionary[key] = text;
    }

    public string GetText(string key)
    {
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        else
        {
            Debug.LogError("KEY NOT FOUND");
            return "KEY NOT FOUND";
        }
    }

    public bool HasKey(string key)
    {
        return dictionary.ContainsKey(key);
    }

    public string LanguageCode
    {
        get { return languageCode; }
    }
}
