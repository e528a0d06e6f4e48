/*
 * Base parameter types whose values the other type enums copy; each is a distinct bit, so types
 * combine as flags.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    [Flags]
    public enum ParameterType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Array = 1,
        [EnumMember]
        Boolean = 2,
        [EnumMember]
        Integer = 4,
        /// <summary>
        /// Null has its own bit so it can join another type, e.g. String|Null = 64+8 = 72.
        /// </summary>
        [EnumMember]
        Null = 8,
        [EnumMember]
        Number = 16,
        [EnumMember]
        Object = 32,
        [EnumMember]
        String = 64,
        [EnumMember]
        File = 128,
        [EnumMember]
        Custom = 1024,
        [EnumMember]
        Computed = 2048,
        [EnumMember]
        FileGallery = 4096,
    
    }  
}
