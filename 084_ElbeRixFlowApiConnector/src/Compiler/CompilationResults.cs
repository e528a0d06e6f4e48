/*
 * Wraps the outcome of a CodeDom compilation as a snapshot of the diagnostics. When it is built
 * from CompilerResults, it also holds the raw results, the compiler output, the native return
 * value and the compiled assembly. Errors and Warnings are both filtered views of the one
 * diagnostic list, split on IsWarning.
 */
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public class CompilationResults
    {
        private readonly IEnumerable<CompilerError> errorsAndWarnings;

        public CompilationResults(CompilerResults results, CompiledAssembly compiledAssembly)
        {
            CompilerResults = results;
            CompiledAssembly = compiledAssembly;

            // ToArray takes a copy, so later changes to the CompilerErrorCollection do not show up
            // in Errors or Warnings.
            errorsAndWarnings = results.Errors.Cast<CompilerError>().ToArray();
            Output = results.Output;
            NativeCompilerReturnValue = results.NativeCompilerReturnValue;
        }

        /// <summary>
        /// This form carries diagnostics only: CompilerResults, CompiledAssembly and Output stay
        /// null, and NativeCompilerReturnValue stays 0.
        /// </summary>
        public CompilationResults(CompilerErrorCollection errors)
        {
            errorsAndWarnings = errors.OfType<CompilerError>().ToArray();
        }

        public CompilerResults CompilerResults { get; }

        public bool HasErrors => Errors.Any();

        public bool HasWarnings => Warnings.Any();

        public bool HasErrorsOrWarnings => errorsAndWarnings.Any();

        public CompiledAssembly CompiledAssembly { get; private set; }
        
        public IEnumerable<CompilerError> Warnings => errorsAndWarnings.Where(err => err.IsWarning);

        public IEnumerable<CompilerError> Errors => errorsAndWarnings.Where(err => !err.IsWarning);

        public StringCollection Output { get; }

        public int NativeCompilerReturnValue { get; }
    }
}
