// Replacement of the I2 Localization plug-in's language query: the system's UI language.
using System.Globalization;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguageCode => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }
}
