/*
 * Says where a parameter lives, from body, query, path and header to output, internal and
 * configuration.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    public enum ParameterKind
    {
        [EnumMember]
        Undefined = 0,
        [EnumMember]
        Body = 1,
        [EnumMember]
        Query = 2,
        [EnumMember]
        Path = 3,
        Header = 4,
        [EnumMember]
        FormData = 5,
        /// <summary>
        /// No member has value 6; FormData is 5, Output is 7.
        /// </summary>
        [EnumMember]
        Output = 7,
        [EnumMember]
        Matrix = 8,
        [EnumMember]
        Internal = 9,

        [EnumMember]
        Configuration = 10,
    }
}
