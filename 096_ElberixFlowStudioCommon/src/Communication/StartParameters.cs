using System;
using System.Runtime.Serialization;

namespace Elberix.Flow.Studio.Common.Communication
{
    /// <summary>
    /// What a launcher start asks for: the server to log in to and the workflow to open there.
    /// </summary>
    [DataContract]
    public class StartParameters
    {
        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public Guid Workflow { get; set; }
    }
}
