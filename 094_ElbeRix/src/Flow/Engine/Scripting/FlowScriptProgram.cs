/*
 * Wraps one flow script source text and either runs it against trinket data (Execute) or checks it
 * at design time against workflow variable declarations (Check, TryGetReturnValueOrNull). Each
 * path builds a scope and a literal adapter suited to its kind of data, layers a program scope on
 * top, and lets the caller add variables. It then registers the standard modules and executes or
 * simulates the compiled statements. The compiled program is cached in the instance after the
 * first compile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class FlowScriptProgram
    {
        private readonly string program;
        /// <summary>
        /// Compiled lazily and then reused. Execute compiles with false as the second argument and
        /// the design-time methods with true, so whichever method runs first fixes the cached
        /// result for all later calls.
        /// </summary>
        private CompiledProgram compiledProgram;

        public FlowScriptProgram(string program)
        {
            this.program = NormalizeLinebreaks(program);
        }

        public string Program
        {
            get { return program; }
        }

        public Trinket Execute(ITrinketSpace trinkets)
        {
            return Execute( trinkets, null );
        }

        public Trinket Execute(ITrinketSpace trinkets, Action<IMutableScope> preExecute)
        {
            IExpressionScope scope = new TrinketExpressionScope(trinkets);
            var adapter = new TrinketLiteralAdapter();

            var programScope = new ProgramExecutionScope(scope, true);
            // The caller's callback adds its variables before the standard modules are registered
            // into the same scope.
            if (preExecute != null)
                preExecute(programScope);
            StandardModules.Register(programScope);
            scope = programScope;

            if (compiledProgram == null)
                compiledProgram = new ExpressionParser().CompileProgram(program, false);

            var statementExecution = new ProgramExecution(compiledProgram.Statements, scope, adapter);
            var result = statementExecution.Execute();
            // Only a TrinketValueObject is accepted as the final result. A missing result, or any
            // other value kind such as a function, module or type, ends in an exception.
            if (result == null)
                throw new InvalidOperationException("The script didn't return anything.");
            if (!(result is TrinketValueObject))
                throw new SyntaxException("The expression did not return a valid value.");
            return ((TrinketValueObject) result).Trinket;
        }

        public void Check(IVariableSpace variables)
        {
            Check(variables, null, null);
        }

        public void Check(IVariableSpace variables, Action<IMutableScope> scopeAction)
        {
            Check(variables, scopeAction, null);
        }

        public void Check(IVariableSpace variables, Action<IMutableScope> scopeAction,
                          Action<IEnumerable<SimulationError>> errorAction)
        {
            IExpressionScope scope = new WorkflowVariableScope(variables, true);
            var adapter = new WorkflowVariableLiteralAdapter();
            // Constructed only for the work its constructor does with the adapter and scope, and
            // the instance is not kept. The as cast passes null if the scope is not an
            // IDesigntimeExpressionScope.
            new DesigntimeFunctions(adapter, scope as IDesigntimeExpressionScope);

            if (compiledProgram == null)
                compiledProgram = new ExpressionParser().CompileProgram(program, true);
            // All compile errors are reported together, joined with "; ", before any simulation
            // runs.
            if (compiledProgram.HasErrors)
                throw new SyntaxException(StringAssistant.Join("; ", compiledProgram.Errors.ToList()));

            var programScope = new DictionaryExpressionScope(scope);
            if (scopeAction != null)
                scopeAction(programScope);
            StandardModules.Register(programScope);
            scope = programScope;

            var simulation = new ProgramSimulation(compiledProgram.Statements, scope, adapter);
            var result = simulation.Simulate();
            // Error rethrows the simulation's collected errors, and None means some path ends
            // without returning. A Return must be a single workflow variable and not a tuple; once
            // it passes these checks, the method ends without error.
            if (result.Type == StatementSimulationResult.ResultType.Error)
                throw new ProgramSimulationException(simulation.Errors);
            if (result.Type == StatementSimulationResult.ResultType.None)
                throw new SyntaxException("Not all branches return a value.");
            if (result.Type == StatementSimulationResult.ResultType.Return && !result.ReturnValue.IsVariable())
                throw new SyntaxException("Result is not a value.");

            if (result.Type == StatementSimulationResult.ResultType.Return && result.ReturnValue.AsVariable().Variable.IsTuple())
                throw new SyntaxException("The result of a program cannot be a tuple.");
        }

        /// <summary>
        /// A lenient form of Check. A compile exception, errors the simulation holds before
        /// Simulate runs, a result that is not Return, or any exception (including the cast below)
        /// all yield null instead of throwing.
        /// </summary>
        public WorkflowVariable TryGetReturnValueOrNull(IVariableSpace variables)
        {
            IDesigntimeExpressionScope scope = new WorkflowVariableScope(variables, true);
            var adapter = new WorkflowVariableLiteralAdapter();
            new DesigntimeFunctions(adapter, scope);

            var programScope = new ProgramExecutionScope(scope, false);
            StandardModules.Register(programScope);
            scope = programScope;

            try
            {
                if (compiledProgram == null)
                    compiledProgram = new ExpressionParser().CompileProgram(program, true);
            }
            catch
            {
                return null;
            }

            try
            {
                var simulation = new ProgramSimulation(compiledProgram.Statements, scope, adapter);
                if (simulation.Errors.Any())
                    return null;
                var result = simulation.Simulate();
                if (result.Type == StatementSimulationResult.ResultType.Return)
                    return ((WorkflowVariableValue)result.ReturnValue).Variable;
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Alternatives are tried left to right, so \r\n and \n\r each count as one break. For
        /// example "a\r\nb\nc" becomes "a\rb\rc", while "a\n\n" becomes "a\r\r".
        /// </summary>
        private static Regex lineBreakNormalizer = new Regex(@"\r\n|\n\r|\n|\r");

        private static string NormalizeLinebreaks(string input)
        {
            return lineBreakNormalizer.Replace(input, "\r");
        }
    }
}
