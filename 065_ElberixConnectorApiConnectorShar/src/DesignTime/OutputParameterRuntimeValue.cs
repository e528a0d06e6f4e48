using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.DesignTime
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Per-output selection; it shares the execution namespace with input values.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/service/execution/1.0")]
    public class OutputParameterRuntimeValue : IExtensibleDataObject
    {
        /// <summary>
        /// The identifier for the parameter.
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public List<OutputParameterRuntimeValue> ComplexContent { get; set; } = new List<OutputParameterRuntimeValue>();

        /// <summary>
        /// -1 is the default and means no row limit has been set.
        /// </summary>
        [DataMember]
        public int RowLimit { get; set; } = -1;

        public OutputParameterRuntimeValue this[int i] => this.ComplexContent[i];

        /// <summary>
        /// Identifier match first, then Name; First throws when neither matches.
        /// </summary>
        public OutputParameterRuntimeValue this[string identifier]
        {
            get
            {
                return this.ComplexContent.FirstOrDefault((op) => op.Identifier == identifier) ??
                       this.ComplexContent.First((op) => op.Name == identifier);
            }
        }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Are we to omit the output from the runtime information?
        /// </summary>
        [DataMember]
        public bool Omitted { get; set; }

        /// <summary>
        /// The output parameter metadata once the operation has been loaded from type/method reference.
        /// </summary>
        [IgnoreDataMember]
        public OutputParameterMetadata OutputParameter { get; set; }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
