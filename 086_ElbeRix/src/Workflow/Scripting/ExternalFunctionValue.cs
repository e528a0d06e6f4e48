/*
 * Adapts a pair of delegates into a callable script function with named parameters. A call binds
 * the positional arguments to the stored names and picks a delegate by the kind of scope. A
 * design-time scope sends workflow variables to the check delegate. Any other scope sends trinkets
 * to the call delegate. Each result comes back wrapped in the value type that matches its path.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Workflow;
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting
{
    internal class ExternalFunctionValue : FunctionValue
    {
        private Func<IReadOnlyDictionary<string, WorkflowVariable>, WorkflowVariable> checkFunction;
        private Func<IReadOnlyDictionary<string, ElbeRix.Connector.Data.Trinket>, ElbeRix.Connector.Data.Trinket> callFunction;

        /// <summary>
        /// Copied with ToList at construction, so the order of the names fixes which argument each
        /// name binds to.
        /// </summary>
        private List<string> argumentNames;

        public ExternalFunctionValue(IEnumerable<string> argumentNames, Func<IReadOnlyDictionary<string, WorkflowVariable>, WorkflowVariable> checkFunction, Func<IReadOnlyDictionary<string, ElbeRix.Connector.Data.Trinket>, ElbeRix.Connector.Data.Trinket> callFunction)
        {
            this.checkFunction = checkFunction;
            this.callFunction = callFunction;

            this.argumentNames = argumentNames.ToList();
        }

        public override IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // The count must match exactly; no parameter is optional and no extra argument is
            // accepted.
            if (argumentNames.Count != arguments.Count())
            {
                throw new Exception("Wrong number of arguments");
            }


            if (scope is IDesigntimeExpressionScope)
            {
                if (arguments.Any(a => !(a is WorkflowVariableValue)))
                {
                    throw new Exception("Only value parameters allowed");
                }

                // Index i pairs argument i with name i: names [a, b] and arguments (x, y) give {a:
                // x, b: y}. Repeated names would make ToDictionary throw.
                var parameters = arguments.Select((a, i) => new { Name = argumentNames[i], Value = (a as WorkflowVariableValue).Variable }).ToDictionary(x => x.Name, x => x.Value);
                return new WorkflowVariableValue(checkFunction(parameters));
            }
            else
            {
                if (arguments.Any(a => !(a is TrinketValueObject)))
                {
                    throw new Exception("Only value parameters allowed");
                }

                var parameters = arguments.Select((a, i) => new { Name = argumentNames[i], Value = (a as TrinketValueObject).Trinket }).ToDictionary(x => x.Name, x => x.Value);
                return new TrinketValueObject(callFunction(parameters));
            }
        }
    }
}
