using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using Enumerable = System.Linq.Enumerable;

namespace ElbeRix.Flow.Engine.Text.TypeConverters
{
    /// <summary>
    /// Converts a localized template string to and from its JSON form.
    /// </summary>
    public class LocalizedTemplateStringTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// JSON property name under which the translations dictionary is stored; changing it breaks
        /// reading of previously written data.
        /// </summary>
        private const string TRANSLATIONS_NAME = "t";

        /// <summary>
        /// Parses the localzied template string from JSON form.
        /// </summary>
        /// <param name="reader">The reader that supplies the JSON.</param>
        /// <param name="context">The context in which parsing is performed.</param>
        /// <returns>The parsed localized template string.</returns>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Each dictionary entry maps a language code key to its template string value, which
            // is deserialized through the registered template string converter.
            return LocalizedTemplateString.FromEnumerable(
                await reader.ReadKnownDictionary<TemplateString>(TRANSLATIONS_NAME, context),
                p => p.Key,
                p => p.Value);
        }

        /// <summary>
        /// Writes out the translations of a <see cref="LocalizedTemplateString"/>.
        /// </summary>
        /// <param name="canBeParsed">The localized template string to write.</param>
        /// <param name="writer">The JSON form writer.</param>
        /// <param name="context">The packing context.</param>
        /// <returns>A task that completes when the translations have been written.</returns>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws if a different convertable type is passed in, so this converter must
            // only be registered for localized template strings.
            var template = (LocalizedTemplateString)canBeParsed;

            // Keys and values are both enumerated from the same language code sequence, so they
            // stay paired only if that sequence yields codes in a stable order.
            await writer.WriteKnownDictionary(TRANSLATIONS_NAME, 
                template.LanguageCodes,
                Enumerable.Select(template.LanguageCodes, l => template[l]),
                context);
        }
    }
}
