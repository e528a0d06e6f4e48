/*
 * Switches the process culture to a requested locale code and remembers the last code applied, so
 * repeated requests do nothing.
 */
using System.Globalization;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc.Locale
{
    public class CultureThreadHandler
    {
        private readonly string _defaultLocale;

        public CultureThreadHandler()
        {
            // The culture at construction becomes the fallback used when a blank code is passed.
            _currentLocale = CultureInfo.CurrentCulture.ToString();
            _defaultLocale = _currentLocale;
        }


        private string _currentLocale;

        public void SetLocale(string localeCode)
        {
            if (string.IsNullOrWhiteSpace(localeCode))
            {
                localeCode = _defaultLocale;
            }

            // Exact string comparison, so "en-us" after "en-US" is applied again.
            if (_currentLocale == localeCode)
            {
                return;
            }

            // An unknown code makes the CultureInfo constructor throw. The exception is swallowed,
            // and both the culture and _currentLocale stay as they were.
            try
            {
                SetCurrentLocale(new CultureInfo(localeCode));
                _currentLocale = localeCode;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the calling thread's cultures and the defaults for threads created later.
        /// </summary>
        private static void SetCurrentLocale(CultureInfo culture)
        {
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
