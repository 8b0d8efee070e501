using System.Globalization;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    /// <summary>
    /// The words whose ending follows a number, e.g. "2 players".
    /// </summary>
    public enum NumericStringKeys
    {
        Players,
        Months,
        Last
    }

    public static class LanguageHelper
    {
        /// <summary>
        /// The system's language when it is one of the program's, else English.
        /// </summary>
        public static Languages GetDefaultLanguage()
        {
            return CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "ru" ? Languages.Русский : Languages.English;
        }

        /// <summary>
        /// Runs first at start: every thread the program starts takes the chosen language (the
        /// start-up thread is set by the application itself).
        /// </summary>
        public static void OnPreviewApplicatonLoading()
        {
            if (ConfigLanguage.I.CustomLanguage == null)
                return;

            var culture = new CultureInfo(ConfigLanguage.I.CustomLanguage.Value == Languages.English ? "en-US" : "ru");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// The ending of the word for the number in the language: "s" for English plurals; for
        /// Russian the ending of one, of a few (2-4) or of many.
        /// </summary>
        public static string GetNumericSuffix(int number, NumericStringKeys key, Languages language)
        {
            if (language == Languages.English)
                return key == NumericStringKeys.Last || number == 1 ? "" : "s";

            var form = number % 10 == 1 && number % 100 != 11
                ? 0
                : number % 10 >= 2 && number % 10 <= 4 && (number % 100 < 12 || number % 100 > 14) ? 1 : 2;
            switch (key)
            {
                case NumericStringKeys.Players:
                    return new[] { "", "а", "ов" }[form];
                case NumericStringKeys.Months:
                    return new[] { "", "а", "ев" }[form];
                default:
                    return form == 0 ? "ий" : "ие";
            }
        }
    }
}
