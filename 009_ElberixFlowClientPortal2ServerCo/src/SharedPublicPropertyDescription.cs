/*
 * Describes a property by variable name, multilingual display name and SharedValueType, all
 * settable, with none given a value at construction.
 */
namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    public class SharedPublicPropertyDescription
    {
        public string VariableName { get; set; }

        public SharedMultilanguageString DisplayName { get; set; }

        public SharedValueType ValueType { get; set; }
    }
}
