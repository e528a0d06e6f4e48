/*
 * Keeps one text per language code as an ordered list of LanguageString entries and converts it to
 * and from the engine's localized and shared multilanguage types. Constructors seed the list from
 * codes, pairs or a shared string. The indexer reads by exact code but writes by trimmed,
 * case-insensitive code. Extension methods rebuild a LocalizedTemplateString on every call to
 * check expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Util
{
	[Serializable]
	public class DesignerLocalizedString
	{
		public DesignerLocalizedString()
		{
			Strings = new List<LanguageString>();
		}

		public DesignerLocalizedString(IEnumerable<string> languages)
		{
			Strings = languages.Select(l => new LanguageString { LanguageCode = l, Text = string.Empty }).ToList();
		}

		public DesignerLocalizedString(IEnumerable<string> languages, Func<string, string> valueFun)
		{
			// valueFun is called once per language code, in input order, while the list is built.
			Strings = languages.Select(l => new LanguageString { LanguageCode = l, Text = valueFun(l) }).ToList();
		}

		public DesignerLocalizedString(Language[] languages)
		{
			Strings = languages.Select(l => new LanguageString { LanguageCode = l.Code, Text = string.Empty }).ToList();
		}

		public DesignerLocalizedString(IEnumerable<KeyValuePair<string, string>> languages)
		{
			Strings = languages.Select(l => new LanguageString { LanguageCode = l.Key, Text = l.Value }).ToList();
		}

		public DesignerLocalizedString(SharedMultilanguageString languages)
		{
			// A null shared string or null Translations yields an empty list, not a null Strings.
			Strings = languages
						?.Translations
						?.Select(l => new LanguageString { LanguageCode = l.LanguageCode, Text = l.Value })
						.ToList()
					?? new List<LanguageString>();
		}

		public static DesignerLocalizedString FromString(string languageCode, string text)
		{
			// The constructor adds the raw code with empty text, and the setter then finds it
			// case-insensitively and sets the text, so "EN" stays stored as "EN".
			return new DesignerLocalizedString(new[] {languageCode})
			{
				[languageCode] = text,
			};
		}

		public List<LanguageString> Strings { get; set; }

		/// <summary>
		/// The getter needs an exact code match, while the setter compares trimmed lower case and
		/// stores new codes that way. With an entry "en", setting [" EN "] updates it, but getting
		/// ["EN"] finds nothing and returns an empty string.
		/// </summary>
		public string this[string language]
		{
			get => GetLanguageStringOrNull(language).Return(l => l.Text, string.Empty);

			set
			{
				if (Strings.All(s => s.LanguageCode.ToLower() != language.ToLower().Trim()))
				{
					Strings.Add(new LanguageString
					{
						LanguageCode = language.ToLower().Trim(),
						Text = value,
					});
				}
				else
				{
					Strings.First(s => s.LanguageCode.ToLower() == language.ToLower().Trim())
						.Text = value;
				}
			}
		}

		public void SetLanguages(IEnumerable<string> languageCodes)
		{
			// The new list is built from the old one before it is replaced. Matching entries keep
			// their instances and text, missing codes get empty entries, and codes not listed are
			// dropped.
			Strings = languageCodes.Select(
				lc =>
				{
					var dls = GetLanguageStringOrNull(lc);
					if (dls == null)
					{
						dls = new LanguageString();
						dls.LanguageCode = lc;
						dls.Text = string.Empty;
					}

					return dls;
				}).ToList();
		}

		public LanguageString GetLanguageStringOrNull(string languageCode)
		{
			// With no exact match this returns a new empty entry that is not added to Strings, so
			// setting its Text changes nothing here.
			var langString = Strings.FirstOrDefault(s => s.LanguageCode == languageCode);
			if (langString == null)
			{
				langString = new LanguageString();
				langString.LanguageCode = languageCode;
				langString.Text = string.Empty;
			}

			return langString;
		}

		public string GetDefaultText(string languageCode)
		{
			var str = Strings.FirstOrDefault(s => s.LanguageCode == languageCode);
			// Null when no entry has this code, so the first-string fallback below is used.
			if (str != null)
			{
				return str.Text;
			}

			// An empty list gives an empty string; otherwise the first entry's text is the
			// fallback.
			return !Strings.Any()
				? string.Empty
				: Strings.First().Text;
		}

		[Serializable]
		public class LanguageString
		{
			public string LanguageCode { get; set; }

			public string Text { get; set; }

			public override string ToString()
			{
				return LanguageCode;
			}

			public string GetCleanText()
			{
				// Removes each span from '{' to the next '}' that has at least one character
				// between them, so "Hi {Name}!" becomes "Hi !" while "{}" stays.
				const string openedClosedCurlyBraces = @"({)(.[^}]*)(})";
				return Regex.Replace(Text, openedClosedCurlyBraces, string.Empty);
			}
		}
	}

	public static class DesignerLocalizedStringExtensions
	{
		public static ValueTask CheckExpressions(this DesignerLocalizedString designerString, IVariableSpace variableSpace)
		{
			return CheckExpressions(designerString, variableSpace, null);
		}

		public static ValueTask CheckExpressions(this DesignerLocalizedString designerString, IVariableSpace variableSpace, VariableUsage scopeOrNull)
		{
			LocalizedTemplateString localizableValue = designerString.ToLocalizedTemplateString();

			return localizableValue.CheckExpressions(variableSpace, scopeOrNull);
		}

		public static LocalizedTemplateString ToLocalizedTemplateString(this DesignerLocalizedString designerString)
		{
			// A null designer string maps to LocalizedTemplateString.Empty, and each text is
			// parsed with FlowScriptContext.LatestVersion.
			return designerString != null
				? LocalizedTemplateString.FromEnumerable(
					designerString.Strings,
					s => s.LanguageCode,
					s => new TemplateString(s.Text, FlowScriptContext.LatestVersion))
				: LocalizedTemplateString.Empty;
		}

		public static SharedMultilanguageString ToSharedMultilanguageString(this DesignerLocalizedString designerString)
		{
			return new SharedMultilanguageString
			{
				Translations = designerString.Strings.Select(
					s => new SharedTranslation
					{
						LanguageCode = s.LanguageCode,
						Value = s.Text,
					}).ToList(),
			};
		}

		public static bool IsAllEmptyText(this DesignerLocalizedString designerString)
		{
			// Also true for an empty list, since All holds when there are no elements.
			return designerString.Strings.All(s => string.IsNullOrEmpty(s.Text));
		}
	}
}
