/*
 * Base for management requests; it carries only extension data.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Manage.Requests
{
    /// <summary>
    /// Every subtype must appear as a KnownType here, or it cannot be deserialized through this
    /// base.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    [KnownType(typeof(DownloadCommLogDbRequest))]
    public class ManagementRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
