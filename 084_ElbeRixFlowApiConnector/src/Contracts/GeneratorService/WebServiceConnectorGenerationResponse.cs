/*
 * Result of web service connector generation, returning error messages and the compiled assembly
 * results.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class WebServiceConnectorGenerationResponse
    {
        [DataMember]
        public String[] Errors { get; set; }

        [DataMember]
        public CompiledAssemblyResults CompiledAssembly { get; set; }
    }
}
