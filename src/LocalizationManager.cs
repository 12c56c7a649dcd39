/*
 * Looks up localised strings by id from a tab-separated text resource that loads on the first
 * lookup, using the current language. Setting the language raises OnLanguageChanged with the
 * language's enum number.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Language
{
    English,
    Japanese
}

/// <summary>
/// Strings come from Resources/Strings.txt, a line per id: the id, then a tab-separated column
/// per Language in enum order.
/// </summary>
public static class LocalizationManager
{
    public static event System.Action<int> OnLanguageChanged;

    static Language language;
    static Dictionary<string, string[]> strings;

    public static Language Language
    {
        get
        {
            return language;
        }
        set
        {
            language = value;
            // The event fires even when the same language is set again.
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged((int)value);
            }
        }
    }

    public static string GetStringResource(string id)
    {
        if (strings == null)
        {
            strings = new Dictionary<string, string[]>();
            foreach (string line in Resources.Load<TextAsset>("Strings").text.Split('\n'))
            {
                // TrimEnd drops a trailing carriage return, and a later row with the same id
                // replaces the earlier one.
                string[] row = line.TrimEnd('\r').Split('\t');
                strings[row[0]] = row;
            }
        }

        string[] columns;
        // Column 0 holds the id, so English reads column 1 and Japanese reads column 2.
        int column = (int)language + 1;
        // An empty id, an unknown id or a row too short for the language gives UNAVAILABLE instead
        // of throwing.
        if (string.IsNullOrEmpty(id) || !strings.TryGetValue(id, out columns) || columns.Length <= column)
        {
            return "UNAVAILABLE";
        }
        return columns[column];
    }
}
