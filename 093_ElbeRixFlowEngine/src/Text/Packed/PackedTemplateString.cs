using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Text.Packed
{
    /// <summary>
    /// Represents a packed version of a TemplateString.
    /// </summary>
    public class PackedTemplateString : PackingContainer
    {
        /// <summary>
        /// Gets or sets the value of the packed template string, which is actually a flowscript expression.
        /// </summary>
        public PackedString Value { get; set; }
    }
}
