/*
 * Base for management replies, with only extension data, so unknown members round-trip.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Manage.Responses
{
    /// <summary>
    /// A new reply subtype must be added as a KnownType here, or it fails to deserialize.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    [KnownType(typeof(DownloadCommLogDbResponse))]
    public class ManagementResponse : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
