/*
 * Contracts for building assemblies from source. ICompiler takes source files and assembly
 * references, with an optional output name and progress reporter, and returns CompilationResults;
 * it can also produce assembly-info source from a name, version and description. IProject holds
 * named source files and a replaceable list of assembly references.
 */
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web.Services.Description;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public interface ICompiler
    {
        CompilationResults Compile(string[] sourceFiles, AssemblyName[] references, string assemblyName = null, IOperationProgressInfo progressInfo = null);
        string GetAssemblyInfoSource(string name, Version version, string description);
    }

    public interface IProject
    {
        IList<ISourceFile> Files
        {
            get;
        }

        void AddSourceFile(string name, string content);

        IList<AssemblyReference> References
        {
            get;
            set;
        }
    }
}
