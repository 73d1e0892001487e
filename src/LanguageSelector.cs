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

    /// <summary>
    /// Keeps the language a button of the screen passes (an index into
    /// LocalizationSupport.Languages) and opens the main menu.
    /// </summary>
    public void SelectLanguage(int index)
    {
        LocalizationSupport.CurrentLanguage = LocalizationSupport.Languages[index];
        MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.MainMenue);
    }
}
