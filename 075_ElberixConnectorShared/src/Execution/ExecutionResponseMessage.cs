/*
 * Reply to an execution request, with the result as a string and binary payloads keyed by Guid.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Execution
{
    /// <summary>
    /// The KnownType below admits the Flint subtype wherever this base is declared.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/service/execution/1.0", IsReference = true)]
    [KnownType(typeof(FlintExecutionResponseMessage))]
    public class ExecutionResponseMessage : ResponseMessageBase
    {
        [DataMember]
        public string Response { get; set; }

        [DataMember]
        public Dictionary<Guid, byte[]> BinaryData { get; set; }
    }
}
