/*
 * Packed task parameter template, pairing a parameter name with its template string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedTaskParameterTemplate : PackingContainer
    {
        public PackedString ParameterName { get; set; }
        public PackedString TemplateString { get; set; }
    }
}
