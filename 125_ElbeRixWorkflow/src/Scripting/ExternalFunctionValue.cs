/*
 * Wraps a host-supplied function so scripts can call it, choosing a delegate by the kind of scope
 * the call runs in. A design-time scope hands workflow variables to the check delegate, and any
 * other scope hands trinkets to the call delegate. Arguments are matched to parameter names by
 * position and passed on as a dictionary keyed by name.
 */
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Connector.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting
{
    internal class ExternalFunctionValue : FunctionValue
    {
        Func<IReadOnlyDictionary<string, WorkflowVariable>, WorkflowVariable> checkFunction;
        Func<IReadOnlyDictionary<string, Trinket>, Trinket> callFunction;
        List<string> argumentNames;

        public ExternalFunctionValue(IEnumerable<string> argumentNames, Func<IReadOnlyDictionary<string, WorkflowVariable>, WorkflowVariable> checkFunction, Func<IReadOnlyDictionary<string, Trinket>, Trinket> callFunction)
        {
            this.checkFunction = checkFunction;
            this.callFunction = callFunction;
            this.argumentNames = argumentNames.ToList();
        }
    
        public override IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // The count must match exactly; the arguments sequence is enumerated here and again in
            // the checks below.
            if(argumentNames.Count != arguments.Count())
                throw new Exception("Wrong number of arguments");

            if (scope is IDesigntimeExpressionScope)
            {
                if(arguments.Any(a => !(a is WorkflowVariableValue)))
                    throw new Exception("Only value parameters allowed");

                // Pairing is positional: with names ["a","b"] and arguments (x, y) the delegate
                // receives {a: x, b: y}, and a repeated parameter name makes ToDictionary throw.
                return new WorkflowVariableValue(this.checkFunction(arguments.Select((a, i) => new { Variable = (a as WorkflowVariableValue).Variable, Name = argumentNames[i] }).ToDictionary(x => x.Name, x => x.Variable)));
            }
            else
            {
                if (arguments.Any(a => !(a is TrinketValueObject)))
                    throw new Exception("Only value parameters allowed");

                return new TrinketValueObject(this.callFunction(arguments.Select((a, i) => new { Trinket = (a as TrinketValueObject).Trinket, Name = argumentNames[i] }).ToDictionary(x => x.Name, x => x.Trinket)));
            }
        }
    }
}
