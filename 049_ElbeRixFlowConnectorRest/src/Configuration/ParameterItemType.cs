/*
 * Types an array item may take, valued as in ParameterType and serialized under a data contract;
 * it has no Object member, unlike the body variant.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    [Flags]
    public enum ParameterItemType
    {
        [EnumMember]
        Array = ParameterType.Array,
        [EnumMember]
        Boolean = ParameterType.Boolean,
        [EnumMember]
        Integer = ParameterType.Integer,
        [EnumMember]
        Number = ParameterType.Number,
        [EnumMember]
        String = ParameterType.String,
    }
}
