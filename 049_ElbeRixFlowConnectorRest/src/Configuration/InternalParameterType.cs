/*
 * Types an internal parameter may take, valued as in ParameterType and written under a data
 * contract.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Each member is a distinct bit, so combinations such as String|Custom (64+1024 = 1088) split
    /// back into named members.
    /// </summary>
    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    [Flags]
    public enum InternalParameterType
    {
        [EnumMember]
        Boolean = ParameterType.Boolean,
        [EnumMember]
        Integer = ParameterType.Integer,
        [EnumMember]
        Number = ParameterType.Number,
        [EnumMember]
        Object = ParameterType.Object,
        [EnumMember]
        String = ParameterType.String,
        [EnumMember]
        Custom = ParameterType.Custom,
    }
}
