/*
 * Chooses between ignoring and including JSON null values; Ignore is 0, so it is the default.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    public enum JSONNullValueHandling
    {
        [EnumMember]
        Ignore = 0,
        [EnumMember]
        Include = 1,
    }
}
