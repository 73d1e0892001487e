/*
 * GetString reads CurrentLanguage on every call and reloads the whole table only when it differs
 * from loadedLanguage, so setting CurrentLanguage takes effect on the next lookup. A language
 * outside Languages falls back to English; for example, a Spanish system with nothing stored reads
 * English.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The app's texts from Resources/Localization/{language}.json. The language is the one chosen
/// in the app, kept in PlayerPrefs, else the system's; unknown keys come back as the key.
/// </summary>
public static class LocalizationSupport
{
    public const string LanguageKey = "language";
    private static Dictionary<string, string> strings;
    /// <summary>
    /// Null until the first load, which makes the first GetString call load a table.
    /// </summary>
    private static SystemLanguage? loadedLanguage;

    public static readonly SystemLanguage[] Languages = { SystemLanguage.German, SystemLanguage.English, SystemLanguage.French, SystemLanguage.Korean };

    public static SystemLanguage CurrentLanguage
    {
        get
        {
            // When nothing is stored yet, the enum name of the system language is parsed instead.
            var stored = PlayerPrefs.GetString(LanguageKey, Application.systemLanguage.ToString());
            var language = System.Enum.Parse<SystemLanguage>(stored);
            return System.Array.IndexOf(Languages, language) >= 0 ? language : SystemLanguage.English;
        }
        set
        {
            PlayerPrefs.SetString(LanguageKey, value.ToString());
        }
    }

    public static string GetString(string key)
    {
        var language = CurrentLanguage;
        if (strings == null || loadedLanguage != language)
        {
            var asset = Resources.Load<TextAsset>("Localization/" + language);
            // A missing table gives an empty dictionary rather than an error, so every lookup then
            // returns its key.
            strings = asset == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            loadedLanguage = language;
        }
        string value;
        return strings.TryGetValue(key, out value) ? value : key;
    }
}
