/*
 * Picks the culture name from the first user language, or falls back to the current culture.
 */
using System.Globalization;
using System.Web;

namespace ElbeRix.Portal.Web.Misc
{
	public static class Globalization
	{
		public static string GetCurrentCultureName(string[] userLanguages)
		{
			if (userLanguages!=null && userLanguages.Length>0)
			{
				// CreateSpecificCulture turns a neutral name into a specific one, for example "en"
				// becomes "en-US"; later entries are ignored.
				return CultureInfo.CreateSpecificCulture(userLanguages[0]).Name;
			}
			return CultureInfo.CurrentCulture.Name;
		}
	}
}
