/*
 * Holds the source text of a script, compiles it on first use and caches the result. It then runs
 * the script against a set of trinkets, together with any host functions registered beforehand.
 * Execute and Check share the cached compiled program, so the compile flag of whichever runs first
 * is the one kept. Functions must be injected before Execute is called to be visible in that run.
 */
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Connector.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting
{
    public class FlowScriptProgram
    {
        private readonly string program;
        private CompiledProgram compiledProgram;

        public FlowScriptProgram(string program)
        {
            this.program = program;
        }

        private class InjectedFunction
        {
            public string Name { get; set; }
            public List<string> Parameters { get; set; }
            public Func<IReadOnlyDictionary<string, Trinket>, Trinket> RunFunc { get; set; }
            public Func<IReadOnlyDictionary<string, Trinket>, Trinket> CheckFunc { get; set; }
        }

        /// <summary>
        /// Registered functions are kept here and added again to every new execution, so they
        /// persist across runs.
        /// </summary>
        List<InjectedFunction> functions = new List<InjectedFunction>();

        public void InjectFunction(
            string functionName,
            IEnumerable<string> parameterNames,
            Func<IReadOnlyDictionary<string, Trinket>, Trinket> runFunc,
            Func<IReadOnlyDictionary<string, Trinket>, Trinket> checkFunc
            )
        {
            functions.Add(new InjectedFunction
            {
                Name = functionName,
                Parameters = parameterNames.ToList(),
                RunFunc = runFunc,
                CheckFunc = checkFunc,
            });
        }

        /// <summary>
        /// Each call builds a fresh scope, adapter and execution; only the compiled program is
        /// reused between calls.
        /// </summary>
        public Trinket Execute(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var expressionScope = new TrinketExpressionScope(trinkets, workflowTaskScheduler);
            var literalAdapter = new TrinketLiteralAdapter();

            if (compiledProgram == null)
                compiledProgram = new ExpressionParser().CompileProgram(program, false);

            var execution = new ProgramExecution(compiledProgram.Statements, expressionScope, literalAdapter);

            foreach (var injectedFunction in this.functions)
            {
                // Only RunFunc is handed on; this method does not use the stored CheckFunc.
                execution.AddFunction(injectedFunction.Name, injectedFunction.Parameters, injectedFunction.RunFunc);
            }

            var result = execution.Execute();

            if (result == null)
                throw new InvalidOperationException("The script didn't return anything.");

            // A null result throws above, but a non-null result that is not a TrinketValueObject
            // comes back as null.
            return (result as TrinketValueObject)?.Trinket;
        }

        public void Check(WorkflowVariableCollection variables)
        {
            var scope = new WorkflowVariableScope(variables);
            var literalAdapter = new WorkflowVariableLiteralAdapter();
            var functions = new DesigntimeFunctions(literalAdapter, scope);

            // Compiles with the flag set to true only when nothing is cached yet; after an earlier
            // Execute, the program compiled with false is kept.
            if(compiledProgram == null)
                this.compiledProgram = new ExpressionParser().CompileProgram(this.program, true);
        }
    }
}
