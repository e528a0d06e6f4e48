/*
 * 1.0 container node: a named group holding nested containers, operations and container-level
 * input and output headers, serialized under the same DataContract namespace as the project.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Legacy.v1._0
{
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.0", Name = "OperationContainer", IsReference = true)]
    public class OperationContainerV1
    {
        private string id;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Lists start empty for new instances. Deserialized instances skip this constructor, so a
        /// member absent from the XML stays null.
        /// </summary>
        public OperationContainerV1()
        {
            Containers = new System.Collections.Generic.List<OperationContainerV1>();
            Operations = new System.Collections.Generic.List<OperationV1>();
            InputHeaders = new List<HeaderV1>();
            OutputHeaders = new List<HeaderV1>();
        }

        [DataMember]
        public string Id
        {
            // Lazily creates an id with the same RC_ prefix as the project id and keeps it for
            // this instance.
            get
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = "RC_" + System.Guid.NewGuid().ToString("N");
                }
                return id;
            }
            set => id = value;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public System.Collections.Generic.List<OperationContainerV1> Containers { get; set; }

        [DataMember]
        public System.Collections.Generic.List<OperationV1> Operations { get; set; }

        [DataMember]
        public List<HeaderV1> InputHeaders { get; set; }

        [DataMember]
        public List<HeaderV1> OutputHeaders { get; set; }
    }
}
