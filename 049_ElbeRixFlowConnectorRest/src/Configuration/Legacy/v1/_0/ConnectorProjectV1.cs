/*
 * Serializable 1.0 connector project root. Old saved projects are read from, and written back as,
 * gzip-compressed, Base64-encoded DataContract XML; IsReference keeps shared object identity in
 * that XML.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Legacy.v1._0
{
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.0", Name = "ConnectorProject", IsReference = true)]
    public class ConnectorProjectV1
    {
        public const string BaseNamespace = "ElbeRix.Connector.Generated.Rest";
        private string id;

        [DataMember]
        public string ConnectorName { get; set; } = "DefaultConnectorName";

        [DataMember]
        public string ConnectorDescription { get; set; } = "";

        /// <summary>
        /// DataContractSerializer runs neither constructors nor property initializers, so after
        /// FromBase64String any list or name missing from the payload is null rather than the
        /// default set here.
        /// </summary>
        public ConnectorProjectV1()
        {
            Containers = new System.Collections.Generic.List<OperationContainerV1>();
            Operations = new System.Collections.Generic.List<OperationV1>();
            InputHeaders = new System.Collections.Generic.List<HeaderV1>();
            OutputHeaders = new System.Collections.Generic.List<HeaderV1>();
        }

        [DataMember]
        public System.Collections.Generic.List<OperationContainerV1> Containers { get; set; }

        [DataMember]
        public System.Collections.Generic.List<OperationV1> Operations { get; set; }

        [DataMember]
        public string ConnectorId
        {
            // The id is created on first read, as RC_ followed by 32 hex digits, and then kept;
            // serializing a project with a blank id fixes a new one.
            get
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = "RC_" + Guid.NewGuid().ToString("N");
                }

                return id;
            }
            set => id = value;
        }

        [DataMember]
        public System.Collections.Generic.List<HeaderV1> InputHeaders { get; set; }

        [DataMember]
        public System.Collections.Generic.List<HeaderV1> OutputHeaders { get; set; }

        public static ConnectorProjectV1 FromBase64String(string b64String)
        {
            var b64Bytes = Convert.FromBase64String(b64String);

            using (var stream = new MemoryStream(b64Bytes))
            using (var inputStream = new GZipStream(stream, CompressionMode.Decompress))
            {
                // The cast uses as, so a root of another type gives null.
                return new DataContractSerializer(typeof(ConnectorProjectV1)).ReadObject(inputStream) as
                    ConnectorProjectV1;
            }
        }

        public string ToBase64String()
        {
            using (var stream = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that its final block and
                // footer reach the memory stream.
                using (var outputStream = new GZipStream(stream, CompressionMode.Compress))
                {
                    new DataContractSerializer(typeof(ConnectorProjectV1)).WriteObject(outputStream, this);
                }

                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
