/*
 * Serialized form of a localized template string, holding its translations as a packed dictionary
 * keyed by language code.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Text.Packed
{
	public class PackedLocalizedTemplateString : PackingContainer
	{
		private PackedDictionary translations;

		public PackedDictionary Translations
		{
			get { return translations; }
			set { translations = value; }
		}
	}
}
