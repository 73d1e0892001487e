using UnityEngine;

public class LanguageSelector : MonoBehaviour
{
    /// <summary>
    /// True once a language was chosen in the app and kept in PlayerPrefs.
    /// </summary>
    public bool LanguageWasSet
    {
        get { return PlayerPrefs.HasKey(LocalizationSupport.LanguageKey); }
    }
}
