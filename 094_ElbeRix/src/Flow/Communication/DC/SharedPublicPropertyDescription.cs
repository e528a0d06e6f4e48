/*
 * Describes a public property by variable name, multilanguage display name and value type.
 */
using ElbeRix.Coding;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedPublicPropertyDescription {
        public string VariableName { get; set; }
        public SharedMultilanguageString DisplayName { get; set; }
        public SharedValueType ValueType { get; set; }
    }
}
