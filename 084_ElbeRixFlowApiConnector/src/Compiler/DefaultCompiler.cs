/*
 * Provides the default ICompiler, which logs progress, compiles through
 * CSharpCompiler.GenerateAssemblyDll with no extra options, key file or resources, and reports
 * each compiler error to the optional progress sink. It can also build assembly-attribute source
 * text for a name, version and description.
 */
using System;
using System.Reflection;
using System.Resources;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public class DefaultCompiler : ICompiler
    {
        public virtual CompilationResults Compile(string[] sourceFiles, AssemblyName[] references, string assemblyName = null, IOperationProgressInfo progressInfo = null)
        {
            // A null progressInfo disables all logging, but compilation still runs.
            progressInfo?.AddLog(OperationProgressSourceLevels.Verbose,
                "Compiling " + assemblyName);

            var result = CSharpCompiler.GenerateAssemblyDll(sourceFiles, references, assemblyName);
            // Errors are logged, not thrown; callers must check HasErrors on the returned result.
            if (result.HasErrors)
            {
                progressInfo?.AddLog(OperationProgressSourceLevels.Error, "Compilation of " + assemblyName + " failed.");
                foreach (var error in result.Errors)
                {
                    progressInfo?.AddLog(OperationProgressSourceLevels.Error, error.ToString());
                }
            }

            return result;
        }
        public virtual string GetAssemblyInfoSource(string name, Version version, string description)
        {
            // Placeholders follow argument order: {0} name, {1} four-part version, {2}
            // description; name and description are escaped for use in string literals.
            return string.Format("[assembly: System.Reflection.AssemblyTitle(\"{0}\")]\r\n" +
"[assembly: System.Reflection.AssemblyDescription(\"{2}\")]\r\n" +
"[assembly: System.Reflection.AssemblyVersion(\"{1}\")]\r\n" +
"[assembly: System.Reflection.AssemblyCulture(\"\")]", EscapeLiteral(name), version.ToString(4), EscapeLiteral(description));
        }

        private static string EscapeLiteral(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again. For example, a"b\c becomes a\"b\\c. A null value stays
            // null, which string.Format renders as empty.
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
