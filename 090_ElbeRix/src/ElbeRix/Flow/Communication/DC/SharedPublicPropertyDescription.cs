/*
 * Describes one public property by variable name, localized display name and value type.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedPublicPropertyDescription
    {
        public string VariableName { get; set; }
        public SharedMultilanguageString DisplayName { get; set; }
        public SharedValueType ValueType { get; set; }
    }
}
