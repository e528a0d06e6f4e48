/*
 * Data contracts for a compilation job: a project holding source files, assembly references and an
 * output assembly name, and a request that wraps the project with a flag asking for the compiled
 * assembly. References are built from reflection AssemblyName values.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;

    using ElbeRix.Flow.ApiConnector.Compiler;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class ConnectorProject : IProject
    {
        /// <summary>
        /// Instances made with new start with empty lists. DataContractSerializer skips
        /// constructors, so after deserialization these lists hold whatever the data held, which
        /// may be null.
        /// </summary>
        public ConnectorProject()
        {
            this.Files = new List<ISourceFile>();
            this.References = new List<AssemblyReference>();
        }

        [DataMember]
        public IList<ISourceFile> Files { get; set; }

        /// <summary>
        /// Appends a new SourceFile and needs Files to be non-null.
        /// </summary>
        public void AddSourceFile(string name, string content)
        {
            this.Files.Add(new SourceFile() {Name = name, Content = content});
        }

        [DataMember]
        public IList<AssemblyReference> References { get; set; }

        [DataMember]
        public string AssemblyName { get; set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class AssemblyReference
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Codebase { get; set; }

        /// <summary>
        /// Copies only the simple name and CodeBase, so version, culture and key are dropped.
        /// </summary>
        public static AssemblyReference FromAssemblyName(AssemblyName assemblyName)
        {
            return new AssemblyReference()
                       {
                           Name = assemblyName.Name,
                           Codebase = assemblyName.CodeBase
                       };
        }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class ProjectCompilationRequest
    {
        [DataMember]
        public ConnectorProject Project { get; set; }

        [DataMember]
        public bool RequestCompiledAssembly { get; set; }
    }
}
