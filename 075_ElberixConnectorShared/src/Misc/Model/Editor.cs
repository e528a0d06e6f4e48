/*
 * Editor description returned with UI replies: a name and version, a string-to-string settings
 * map, and an assembly name with its assembly version. Unknown members survive round trips through
 * ExtensionData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Model
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class Editor : IExtensibleDataObject
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public Dictionary<string, string> Settings { get; set; }

        [DataMember]
        public string Assembly { get; set; }

        [DataMember]
        public string AssemblyVersion { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
