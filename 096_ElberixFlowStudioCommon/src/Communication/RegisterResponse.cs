/*
 * Serializable data contract holding a sitting key and an optional workflow id, both as Guids.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Flow.Studio.Common.Communication
{
    [DataContract]
    public class RegisterResponse
    {
        [DataMember]
        public Guid SittingKey { get; set; }

        [DataMember]
        public Guid? WorkflowId { get; set; }
    }
}
