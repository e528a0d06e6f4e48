/*
 * Types an item of a body array may take; it matches ParameterItemType plus Object (32), valued as
 * in ParameterType.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    [Flags]
    public enum ParameterItemTypeForBody
    {
        /// <summary>
        /// With no zero member, default(ParameterItemTypeForBody) is an unnamed 0.
        /// </summary>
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
    }          
}
