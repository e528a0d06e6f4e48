/*
 * Serializable error-handling options: ThrowExceptions defaults to true, ValidateInputParameters
 * defaults to false, and ExtensionData keeps unknown members across a round trip.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ClassBuilder;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(Namespace = @"http://elberix.se/connector/rest/1.1",
        IsReference = true)]
    public class ErrorHandlingSettings : IExtensibleDataObject
    {
        [DataMember]
        [DisplayName("Throw on error")]
        public bool ThrowExceptions { get; set; } = true;
        [DataMember]
        [DisplayName("Validate input parameters")]
        public bool ValidateInputParameters { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
