using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Text.Packed
{
    /// <summary>
    /// Represents a packed form of a localized template string.
    /// </summary>
    public class PackedLocalizedTemplateString : PackingContainer 
    {
        /// <summary>
        /// Gets or sets the packed form of this localized template string's translations dictionary.
        /// </summary>
        public PackedDictionary Translations { get; set; }
    }
}
