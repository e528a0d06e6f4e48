/*
 * Data contract for one configured operation: its metadata, input and output runtime values, an
 * optional iterator with options, compressed file data, recorded issues and a recovery control
 * string. OperationRuntimeConfigurationUtils reads it to build output variables, validation
 * issues, search terms and variable mappings, and round-trips it through gzip and Base64.
 */
using System.Collections.Generic;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.ApiConnector.Shared.DesignTime
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Design/active configuration
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/service/designtime/1.0")]
    public class OperationRuntimeConfiguration : IExtensibleDataObject
    {
        #region Properties

        /// <summary>
        /// The operation to run
        /// </summary>
        [DataMember]
        public OperationMetadata Operation { get; set; }

        /// <summary>
        /// DataContractSerializer does not run these initializers when it creates an object, so a
        /// member missing from the data comes back null.
        /// </summary>
        [DataMember]
        public IList<InputParameterRuntimeValue> InputRuntimeValues { get; set; } = new List<InputParameterRuntimeValue>();

        [DataMember]
        public IList<OutputParameterRuntimeValue> OutputRuntimeValues { get; set; } = new List<OutputParameterRuntimeValue>();

        /// <summary>
        /// The iterator value
        /// </summary>
        [DataMember]
        public string Iterator { get; set; }

        [DataMember]
        public IteratorOptions IteratorOptions { get; set; }

        [DataMember]
        public byte[] CompressedFileData { get; set; }

        [DataMember]
        public OperationConfigurationIssue[] OperationConfigurationIssues { get; set; } = new OperationConfigurationIssue[0];

        [DataMember]
        public string IssueRecoveryControl { get; set; }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        #endregion
    }
}
