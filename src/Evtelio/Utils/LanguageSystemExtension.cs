namespace Evtelio.Utils
{
    public static class LanguageSystemExtension
    {
        /// <summary>
        /// Turns the escaped line breaks and tabs of a localized string into real ones.
        /// </summary>
        public static string SetSpecialChars(this string text)
        {
            return text.Replace("\\n", "\n").Replace("\\t", "\t");
        }
    }
}
