/*
 * Compiles connector source files into an assembly DLL through CSharpCompiler. It logs a verbose
 * message first, and passes /nowarn:0618 so warnings about obsolete members do not appear in the
 * results.
 */
using System.Reflection;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
    internal class WsConnectorCompiler : DefaultCompiler
    {
        public override CompilationResults Compile(string[] sourceFiles, AssemblyName[] references,
            string wsAssemblyName = null, IOperationProgressInfo progressInfo = null)
        {
            progressInfo?.AddLog(OperationProgressSourceLevels.Verbose, "Compiling connector code...");

            return CSharpCompiler.GenerateAssemblyDll(sourceFiles, references, wsAssemblyName, new string[] { "/nowarn:0618" }, null, "");
        }
    }
}
