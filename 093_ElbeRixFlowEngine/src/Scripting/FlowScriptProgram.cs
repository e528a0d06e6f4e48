/*
 * Holds a multi-statement script with line breaks normalized to carriage returns and compiles it
 * lazily into a CompiledProgram kept in one field that every member shares. Execute runs the
 * statements against trinkets and returns the trinket result. Check and TryGetReturnValueOrNull
 * instead simulate the statements over WorkflowVariable values to validate them or infer the
 * result variable. Execute and AllSymbols compile with the flag false and the design-time members
 * with true, and whichever compiles first decides the program the others reuse.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class FlowScriptProgram
    {
		/// <summary>
		/// Alternatives are tried left to right, so \r\n and \n\r are replaced as one break before
		/// a lone \n or \r; a\r\nb\nc becomes a\rb\rc.
		/// </summary>
		private static readonly Regex lineBreakNormalizer = new Regex("\\r\\n|\\n\\r|\\n|\\r");

		private readonly string program;
        private readonly FlowScriptContext context;
        private CompiledProgram compiledProgram = null;
        public FlowScriptProgram(string program, FlowScriptContext context)
        {
            this.program = NormalizeLinebreaks(program);
            this.context = context;
        }

        public string Program => program;

        /// <summary>
        /// Computed once into a HashSet, which drops duplicates; if compiling fails, the cached set
        /// stays empty for the life of the object.
        /// </summary>
        public IEnumerable<string> AllSymbols => _cachedAllSymbolNames ?? (_cachedAllSymbolNames = ResolveAllSymbols().ToHashSet());

        /// <summary>
        /// Compiles only when nothing is cached, ends the sequence on a compile exception, then
        /// yields each statement's symbols in statement order.
        /// </summary>
        private IEnumerable<string> ResolveAllSymbols()
        {
            try
            {
                if (compiledProgram == null)
                {
                    compiledProgram = new ExpressionParser(context)
                        .CompileProgram(program, false);
                }
            }
            catch
            {
                yield break;
            }

            foreach (var symbol in compiledProgram.Statements.SelectMany(s => s.AllSymbols))
            {
                yield return symbol;
            }
        }
        private HashSet<string> _cachedAllSymbolNames = null;

        /// <summary>
        /// preExecute sees the scope before StandardModules registers into it. A null result throws
        /// InvalidOperationException, and a result that is not a TrinketValueObject throws
        /// SyntaxException.
        /// </summary>
        public async ValueTask<Trinket> Execute(ITrinketSpace trinkets, Action<IMutableScope> preExecute = null)
        {
            IExpressionScope scope = new TrinketExpressionScope(trinkets);
			IValueAdapter<Trinket> adapter = TrinketLiteralAdapter.Instance;

            var trinketScope = new ProgramExecutionScope(scope, true);

            preExecute?.Invoke(trinketScope);

			StandardModules.Register(trinketScope);
            
            scope = trinketScope;

            //Make sure the program is compiled
            if (compiledProgram == null)
            {
                compiledProgram = new ExpressionParser(context)
                    .CompileProgram(program, false);
            }

			var execution = new ProgramExecution(compiledProgram.Statements, scope, adapter);

			var result = await execution.Execute();

            if (result == null)
                throw new InvalidOperationException("The script didn't return anything.");

            if (!(result is TrinketValueObject))
                throw new SyntaxException("The expression did not return a valid value.");

            return ((TrinketValueObject)result).Trinket;
        }

        public Task Check(IVariableSpace variables)
        {
            return Check(variables, null, null);
        }

        public Task Check(IVariableSpace variables, Action<IMutableScope> scopeAction)
        {
            return Check(variables, scopeAction, null);
        }

        /// <summary>
        /// Compile errors are reported before any simulation: exactly one parser error node is
        /// rethrown as its own ParserError, and any other case joins all errors with "; ", so
        /// errors x and y read x; y.
        /// </summary>
        public async Task Check(IVariableSpace variables, Action<IMutableScope> scopeAction, Action<IEnumerable<SimulationError>> errorAction)
        {
            IExpressionScope scope = new WorkflowVariableScope(variables, true);
			IValueAdapter<WorkflowVariable> adapter = WorkflowVariableLiteralAdapter.Instance;
            new DesigntimeFunctions(adapter, scope as IDesigntimeExpressionScope);

            //Make sure the program is compiled
            if (compiledProgram == null)
            {
                compiledProgram = new ExpressionParser(context)
                    .CompileProgram(program, true);
            }

            if (compiledProgram.HasErrors)
            {
                if (compiledProgram.ParserErrorNodes.Count() == 1)
                    throw compiledProgram.ParserErrorNodes.First().ParserError;

                throw new SyntaxException(string.Join("; ", compiledProgram.Errors.ToList()));
            }

            // scopeAction adds to the dictionary scope before StandardModules registers.
            DictionaryExpressionScope scopeData = new DictionaryExpressionScope(scope);
            scopeAction?.Invoke(scopeData);
            StandardModules.Register(scopeData);
            scope = scopeData;

            ProgramSimulation simulation = new ProgramSimulation(compiledProgram.Statements, scope, adapter);

            StatementSimulationResult result = await simulation.Simulate();

            // None means some branch ends without a return; a program must return on every
            // path.
            if (result.Type == StatementSimulationResult.ResultType.Error)
                throw new ProgramSimulationException(simulation.Errors);

            if (result.Type == StatementSimulationResult.ResultType.None)
                throw new SyntaxException("Not all branches return a value.");

            // A Return must carry a variable, and that variable must not be a tuple.
            if (result.Type == StatementSimulationResult.ResultType.Return && !result.ReturnValue.IsVariable())
                throw new SyntaxException("Result is not a value.");

            if (result.Type == StatementSimulationResult.ResultType.Return && result.ReturnValue.AsVariable().Variable.IsTuple())
                throw new SyntaxException("The result of a program cannot be a tuple.");
        }

        /// <summary>
        /// Never throws: a compile exception, errors recorded when the simulation is built, an
        /// exception while simulating or any result other than Return all give null.
        /// </summary>
        public async ValueTask<WorkflowVariable> TryGetReturnValueOrNull(IVariableSpace variables)
        {
            IDesigntimeExpressionScope scope = new WorkflowVariableScope(variables, true);
			IValueAdapter<WorkflowVariable> adapter = WorkflowVariableLiteralAdapter.Instance;

            scope = new ProgramExecutionScope(scope, false);

			StandardModules.Register((IMutableScope)scope);

            try
            {
                if (compiledProgram == null)
                {
                    compiledProgram = new ExpressionParser(context)
                        .CompileProgram(program, true);
                }
            }
            catch
            {
                return null;
            }

            try
            {
                ProgramSimulation simulation = new ProgramSimulation(compiledProgram.Statements, scope, adapter);

                if (simulation.Errors.Any())
                    return null;

                StatementSimulationResult result = await simulation.Simulate();

                if (result.Type == StatementSimulationResult.ResultType.Return)
                    return ((WorkflowVariableValue)result.ReturnValue).Variable;
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces every break form the regex matches with a single \r.
        /// </summary>
        private static string NormalizeLinebreaks(string input)
        {
            return lineBreakNormalizer.Replace(input, "\r");
        }
    }
}
