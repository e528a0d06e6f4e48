/*
 * Types a model parameter may take; most are valued as in ParameterType, with Enum and
 * EmbeddedObject given their own bits.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    [Flags]
    public enum ModelParameterType
    {
        [EnumMember]
        None = ParameterType.None,
        [EnumMember]
        Array = ParameterType.Array,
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
        /// <summary>
        /// 256 and 512 are bits ParameterType leaves unused, so these two never collide with a
        /// shared member when combined.
        /// </summary>
        [EnumMember]
        Enum = 256,
        [EnumMember]
        EmbeddedObject = 512,
        [EnumMember]
        Custom = ParameterType.Custom,
    }
}
