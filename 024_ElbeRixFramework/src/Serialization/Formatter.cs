/*
 * Converts packed containers to a formatting dictionary with a writer, and back again.
 */
namespace ElbeRix.Framework.Serialization
{
    public abstract class Formatter
    {
        public abstract IFormattingDictionary Format(PackingContainer packed, Writer serializer);

        public abstract PackingContainer Deformat(IFormattingDictionary dictionary);
    }
}
