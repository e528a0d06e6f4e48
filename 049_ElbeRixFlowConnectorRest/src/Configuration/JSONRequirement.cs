/*
 * Four combinations of whether a JSON member must be present and whether it may be null;
 * NotRequired is 0 and so the default.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    public enum JSONRequirement
    {
        [EnumMember]
        NotRequired = 0,
        [EnumMember]
        RequiredButCanBeNull = 1,
        [EnumMember]
        MustBeDefinedInJSONAndNotNull = 2,
        [EnumMember]
        NotRequiredButCannotBeNull = 3,
    }
}
