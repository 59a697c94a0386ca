/*
 * Stores one spreadsheet-driven command as a key plus string arguments indexed by number, and
 * reads an argument as text, float or bool, falling back to a default when the index is absent. A
 * static helper turns a string into an enum value or a given default.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using System;
using System.Diagnostics;

[Serializable]
public class SpreadSheetFungusCommand
{
    public string key;
    public Dictionary<int, string> args = new Dictionary<int, string>();

    public string GetArg(int index, bool trimAndLower = false)
    {
        string result = "";
        if (args.ContainsKey(index))
        {
            result = args[index];
            if (trimAndLower && result != null)
            {
                result = result.Trim().ToLower();
            }
        }

        return result;
    }

    public float GetArgAsFloat(int index)
    {
        float result;
        // When the argument is missing or does not parse, TryParse leaves result at 0, so for
        // example "abc" returns 0.
        float.TryParse(GetArg(index), out result);
        return result;
    }

    public bool GetArgAsBool(int index, bool defaultValue = true)
    {
        if (args.ContainsKey(index))
        {
            string s = args[index].Trim().ToLower();
            UnityEngine.Debug.Log(s);
            // After trimming and lowering, only the text "true" gives true, so "yes" or "1" give
            // false.
            return s == "true";
        }
        else
        {
            return defaultValue;
        }
    }
}

public static class SpreadSheetFungusCommandConverterUtility
{
    public static T ParseEnum<T>(string value, T defaultValue) where T : struct, IConvertible
    {
        // Enum.IsDefined with a string is case-sensitive, so the value must match a member name
        // exactly even though Parse below ignores case.
        if (Enum.IsDefined(typeof(T), value))
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
        else
        {
            return defaultValue;
        }
    }
}
