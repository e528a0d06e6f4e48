/*
 * Converts LocalizedTemplateString values into SharedMultilanguageString. The text is either kept
 * as raw template text or, asynchronously, resolved against an ITrinketSpace. The file also picks
 * a fallback when a localized string has no non-empty translation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Extensions
{
	public static class LocalizedTemplateStringExtension
	{
		public static SharedMultilanguageString ToMultiLanguageString(this LocalizedTemplateString localizedString)
		{
			// A null input gives an empty shared string rather than null.
			if(localizedString == null)
				return new SharedMultilanguageString();

			// Each language code becomes one SharedTranslation holding the unresolved template
			// text.
			var translations = localizedString.LanguageCodes.Select(l => new SharedTranslation
			{
				LanguageCode = l, Value = localizedString[l].ToString()
			});

			return new SharedMultilanguageString
			{
				Translations = translations.ToList()
			};
		}

		public static async ValueTask<SharedMultilanguageString> ToResolvedMultiLanguageStringAsync(this LocalizedTemplateString localizedString, ITrinketSpace trinkets)
		{
			// Only forwards to the private implementation, which does the work.
			return await ToSharedMultiLanguageStringAsync(localizedString, trinkets);
		}
		private static async ValueTask<SharedMultilanguageString> ToSharedMultiLanguageStringAsync(this LocalizedTemplateString localizedString, ITrinketSpace trinkets)
		{
			if (localizedString == null)
				return new SharedMultilanguageString();


			// Languages are resolved one at a time. With null trinkets the result matches
			// ToMultiLanguageString.
			var translations =  localizedString.LanguageCodes.ToAsyncEnumerable().SelectAwait(async l => new SharedTranslation
			{
				LanguageCode = l, 
				Value = trinkets == null ? localizedString[l].ToString() : await localizedString[l].ResolveToString(trinkets)
			});

			return new SharedMultilanguageString
			{
				Translations = await translations.ToListAsync()
			};
		}

		public static LocalizedTemplateString IfNullOrEmpty(this LocalizedTemplateString me, LocalizedTemplateString then)
		{
			// A string with no translations counts as empty, because All is true on an empty set.
			// So does one whose every translation is empty. In both cases then is returned.
			if(me == null || me.Translations.All(t => t.IsEmpty))
				return then;

			return me;
		}
	}
}
