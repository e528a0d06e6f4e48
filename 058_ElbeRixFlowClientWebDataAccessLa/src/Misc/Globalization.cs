/*
 * Chooses a culture name or a two-letter language from the first entry of the given language list,
 * and falls back to the current thread culture when the list is null or empty.
 */
using System.Globalization;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Misc
{
    public static class Globalization
    {
        public static string GetCurrentCultureName(string[] userLanguages)
        {
            return (userLanguages != null && userLanguages.Length > 0)
                ? userLanguages[0]
                : CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// Takes the first two characters, so "de-DE" becomes "de". An entry shorter than two
        /// characters makes Substring throw.
        /// </summary>
        public static string GetCurrentLanguage(string[] userLanguages) 
        {
            return (userLanguages != null && userLanguages.Length > 0)
                ? userLanguages[0].Substring(0, 2)
                : CultureInfo.CurrentCulture.Name.Substring(0,2);
        }
    }
}
