/*
 * Chooses the XML serializer and whether the declaration is omitted; UseXmlSerializer is derived,
 * not serialized, and is true only for XmlSerializer.XmlSerializer.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
	[DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class XmlSerializationOptions
    {
        [DataMember]
        public XmlSerializer Serializer {
            get; set;
        }

        [DataMember]
        [DisplayName("Omit xml declaration")]
        public bool OmitXmlDeclaration { get; set; }

        public bool UseXmlSerializer
        {
            get { return Serializer == XmlSerializer.XmlSerializer; }
        }
    }
}
