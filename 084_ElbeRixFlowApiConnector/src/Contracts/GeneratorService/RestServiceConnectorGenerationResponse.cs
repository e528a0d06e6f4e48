/*
 * Request and response contracts for generating a REST service connector. The request names the
 * connector and its type, gives a target version and supplies the project in plain or compressed
 * form. The response returns errors, the compiled assembly and a path.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class RestServiceConnectorGenerationResponse
    {
        [DataMember]
        public String[] Errors { get; set; }

        [DataMember]
        public CompiledAssemblyResults CompiledAssembly { get; set; }

        [DataMember]
        public string PathToGeneratedConnectorAssembly { get; set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    [KnownType(typeof(ConnectorProject))]
    public class RestServiceConnectorGeneratorRequest
    {
        [DataMember]
        public ElbeRix.Flow.ApiConnector.Compiler.IProject Project { get; set; }

        [DataMember]
        public String ConnectorName { get; set; }

        [DataMember]
        public string ConnectorTypeName { get; set; }

        [DataMember]
        public bool RequestCompiledAssembly { get; set; }

        [DataMember]
        public Version TargetVersion { get; set; }

        [DataMember]
        public Byte[] CompressedProject { get; set; }
    }
}
