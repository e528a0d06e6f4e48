using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// Selects XML element (0, the default) or attribute (1) as the node type, serialized under a
    /// data contract.
    /// </summary>
    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1")]
    public enum XmlNodeType
    {
        [EnumMember]
        Element,
        [EnumMember]
        Attribute
    }
}
