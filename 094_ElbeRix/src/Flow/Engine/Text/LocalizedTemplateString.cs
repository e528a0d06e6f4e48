/*
 * Holds one template string per language code and chooses a translation with fallback. Instances
 * are built through the constructors or factory methods, which wrap each pair in a Translation
 * that rejects empty codes and null values. The array is set only in the constructors. Pack writes
 * a code-to-translation dictionary, and Unpack rebuilds an instance from it through
 * FromEnumerable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Text.Packed;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Text
{
	public class LocalizedTemplateString : ICanBePacked
	{
		private class Translation
		{
			public Translation(string languageCode, TemplateString value)
			{
				if (string.IsNullOrEmpty(languageCode))
					throw new ArgumentException("Argument 'languageCode' must not be null or empty.");
				if (value == null)
					throw new ArgumentNullException("value");

				LanguageCode = languageCode;
				Value = value;
			}

			public string LanguageCode { get; private set; }
			public TemplateString Value { get; private set; }
		}

		/// <summary>
		/// Shared instance with no languages.
		/// </summary>
		private static LocalizedTemplateString empty = new LocalizedTemplateString(Enumerable.Empty<string>());
		public static LocalizedTemplateString Empty { get { return empty; } }

		private readonly Translation[] translations;

		/// <summary>
		/// Each given language starts with an empty template.
		/// </summary>
		public LocalizedTemplateString(IEnumerable<string> languages)
		{
			this.translations = languages.Select(l => new Translation(l, new TemplateString(""))).ToArray();
		}

		private LocalizedTemplateString(IEnumerable<Translation> translations)
		{
			this.translations = translations.ToArray();
		}

		public static LocalizedTemplateString FromEnumerable<T>(IEnumerable<T> sequence, Func<T, string> langSelector, Func<T, TemplateString> valueSelector)
		{
			return new LocalizedTemplateString(sequence.Select(x => new Translation(langSelector(x), valueSelector(x))));
		}

		public static LocalizedTemplateString FromDictionary(IDictionary<string, TemplateString> dict)
		{
			return new LocalizedTemplateString(dict.Select(pair => new Translation(pair.Key, pair.Value)));
		}

		public static LocalizedTemplateString FromTemplateString(string languageCode, TemplateString value)
		{
			return new LocalizedTemplateString(Enumerable.Repeat(new Translation(languageCode, value), 1));
		}

		public static LocalizedTemplateString FromString(string languageCode, string value)
		{
			return new LocalizedTemplateString(Enumerable.Repeat(new Translation(languageCode, new TemplateString(value)), 1));
		}

		public int LanguageCount { get { return translations.Length; } }

		public IEnumerable<string> LanguageCodes { get { return translations.Select(t => t.LanguageCode); } }
		public IEnumerable<TemplateString> Translations { get { return translations.Select(t => t.Value); } }

		public string ResolveToString(ITrinketSpace trinkets, string languageCode)
		{
			var translation = GetTranslationOrDefault(languageCode);
			return translation.ResolveToString(trinkets);
		}

		/// <summary>
		/// Tries the exact code first; if it is missing or empty, the first non-empty translation
		/// in array order is used. If nothing is non-empty, the exact match's value is kept, with
		/// TemplateString.Empty given as the fallback when there is no match. Example: with "de"
		/// empty and "en" holding "Hi", asking for "de" or "fr" both give "Hi".
		/// </summary>
		public TemplateString GetTranslationOrDefault(string languageCode)
		{
			var t = translations.FirstOrDefault(_ => _.LanguageCode == languageCode);
			if ((t == null || t.Value.IsEmpty) && translations.Any(t1 => !t1.Value.IsEmpty))
				t = translations.First(t1 => !t1.Value.IsEmpty);
			return t.Return(c => c.Value, TemplateString.Empty);
		}

		/// <summary>
		/// Unlike GetTranslationOrDefault, this does not fall back to other languages.
		/// </summary>
		public TemplateString this[string languageCode]
		{
			get
			{
				return translations.FirstOrDefault(t => t.LanguageCode == languageCode).Return(t => t.Value);
			}
		}

		public void CheckExpressions(IVariableSpace variables)
		{
			CheckExpressions(variables, scopeOrNull: null);
		}

		/// <summary>
		/// scopeOrNull is passed unchanged to each translation's check; the overload above passes
		/// null.
		/// </summary>
		public void CheckExpressions(IVariableSpace variables, VariableUsage scopeOrNull)
		{
			foreach (var translation in translations)
				translation.Value.CheckExpressionsForStringOutput(variables, scopeOrNull);
		}

		/// <summary>
		/// Each code's value is looked up through the indexer, so if a code appears twice, its
		/// first translation is packed for both entries.
		/// </summary>
		public ElbeRix.Framework.Serialization.PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedLocalizedTemplateString() {
				Translations = Packer.PackDictionary(LanguageCodes, LanguageCodes.Select(l => this[l]).Cast<ICanBePacked>(), packingContext),
			};
		}

		public static LocalizedTemplateString Unpack(PackedLocalizedTemplateString packed, PackingContext context)
		{
			var unpacked = Unpacker.UnpackDictionary<TemplateString>(packed.Translations, context);

			return FromEnumerable(unpacked,
				p => p.Key,
				p => p.Value);
		}
	}
}
