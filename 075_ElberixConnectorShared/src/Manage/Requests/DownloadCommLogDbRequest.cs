/*
 * Management request carrying a From and To date range. As a known ManagementRequest subtype, it
 * travels inside ManagementRequestMessage.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Manage.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class DownloadCommLogDbRequest : ManagementRequest
    {
        [DataMember]
        public DateTime From { get; set; }

        [DataMember]
        public DateTime To { get; set; }
    }
}
