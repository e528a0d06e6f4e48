/*
 * Serializable results of a compilation. ProjectCompilationResponse turns CodeDom compiler output
 * into arrays split by severity. CompilationResults and CompiledAssemblyResults carry the same
 * kind of data plus an image, a version and a configuration. The response's CompiledAssembly is
 * left for the caller to set.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class ProjectCompilationResponse 
    {
        /// <summary>
        /// Splits the error collection on IsWarning: entries with IsWarning true go to Warnings and
        /// the rest go to Errors. The two flags mirror whether each array is non-empty, so 2
        /// warnings and 1 error set both HasErrors and HasWarnings to true.
        /// </summary>
        public ProjectCompilationResponse(CompilerResults results)
        {
            var allErrors = results.Errors.Cast<CompilerError>().ToArray();

            this.HasErrors = allErrors.Any(err => !err.IsWarning);
            this.HasWarnings = allErrors.Any(err => err.IsWarning);
            // Output is copied into a fresh array sized to the collection's count.
            this.Output = new string[results.Output.Count];
            results.Output.CopyTo(this.Output, 0);
            this.NativeCompilerReturnValue = results.NativeCompilerReturnValue;
            this.Warnings = allErrors.Where(err => err.IsWarning).ToArray();
            this.Errors = allErrors.Where(err => !err.IsWarning).ToArray();
        }

        /// <summary>
        /// Used when only an error collection exists, so Output stays null and
        /// NativeCompilerReturnValue stays 0.
        /// </summary>
        public ProjectCompilationResponse(CompilerErrorCollection errors)
        {
            var allErrors = errors.OfType<CompilerError>().ToArray();

            this.HasErrors = allErrors.Any(err => !err.IsWarning);
            this.HasWarnings = allErrors.Any(err => err.IsWarning);
            this.Warnings = allErrors.Where(err => err.IsWarning).ToArray();
            this.Errors = allErrors.Where(err => !err.IsWarning).ToArray();
        }

        [DataMember]
        public bool HasErrors { get; private set; }

        [DataMember]
        public bool HasWarnings { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it is null until assigned.
        /// </summary>
        [DataMember]
        public CompiledAssemblyResults CompiledAssembly { get; set; }

        [DataMember]
        public CompilerError[] Warnings { get; private set; }

        [DataMember]
        public CompilerError[] Errors { get; private set; }

        [DataMember]
        public String[] Output { get; private set; }

        [DataMember]
        public Int32 NativeCompilerReturnValue { get; private set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class CompilationResults
    {
        [DataMember]
        public CompilerError[] Warnings { get; set; }

        [DataMember]
        public CompilerError[] Errors { get; set; }

        [DataMember]
        public String[] Output { get; set; }

        [DataMember]
        public Int32 NativeCompilerReturnValue { get; set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class CompiledAssemblyResults
    {
        [DataMember]
        public System.Version AssemblyVersion { get; set; }

        [DataMember]
        public Byte[] BinaryImage { get; set; }

        [DataMember]
        public string AssemblyConfiguration { get; set; }

        [DataMember]
        public CompilationResults CompilationResults { get; set; }
    }
}
