/*
 * Miscellaneous request naming a connector by id, with its Guid-keyed string configuration and
 * override username and password strings. It travels as a known MiscOperationRequest subtype.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class TestCredentialsRequest : MiscOperationRequest
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public Dictionary<Guid, string> Configuration { get; set; }

        [DataMember]
        public string OverrideUsername { get; set; }

        [DataMember]
        public string OverridePassword { get; set; }
    }
}
