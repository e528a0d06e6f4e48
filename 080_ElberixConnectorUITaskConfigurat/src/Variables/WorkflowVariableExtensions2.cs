/*
 * Compares workflow variables by structure and also supplies null-tolerant helpers. Two variables
 * match when their names and variable types agree. Record variables must also have children that
 * match one by one by name. AreVariablesEqual, AreVariableTypesEqual and RecordOfSameStructure
 * call each other, so nested records are compared to any depth.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.UI.TaskConfiguration.Variables
{
    public static class Monads
    {
        public static TResult With<TInput, TResult>(this TInput o,
                                                    System.Func<TInput, TResult> evaluator)
            where TResult : class
            where TInput : class
        {
            // Skipping the evaluator on null lets chained calls stop at the first missing value.
            if (o == null)
                return null;
            return evaluator(o);
        }

        public static IEnumerable<T> Yield<T>(this T item)
        {
            // A null item gives an empty sequence rather than one null element.
            if (item == null)
                yield break;
            yield return item;
        }
    }

    public static class WorkflowVariableExtensions2
    {
        public static bool RecordOfSameStructure(this RecordWorkflowVariable w1,
                                                 RecordWorkflowVariable w2)
        {
            if ((w1 == null) || (w2 == null))
                return false;
            // Different child counts fail here without scanning names.
            if (w1.Children.Count != w2.Children.Count)
                return false;

            // Every w1 child needs a same-named w2 child that compares equal, and every w2 name
            // must exist in w1; children {a:int, b:int} against {a:int, c:int} fail on b.
            return (w1.Children).All(pair => (w2.Children).Any(c => c.Name == pair.Name) &&
                                             AreVariablesEqual(pair,
                                                w2.Children.First(c => c.Name == pair.Name)) &&
                                             (w2.Children).Select(s => s.Name)
                                                          .All(k => (w1.Children).Any(
                                                           c => c.Name == k)));
        }

        public static bool AreVariableTypesEqual(WorkflowVariable variable1,
                                                 WorkflowVariable variable2)
        {
            if (variable1.VariableType != variable2.VariableType)
                return false;
            // If variable2 is not a record, the cast yields null and the comparison returns false.
            if (variable1 is RecordWorkflowVariable a)
                return RecordOfSameStructure(
                    a,
                    variable2 as RecordWorkflowVariable);

            return true;
        }

        public static bool AreVariablesEqual(WorkflowVariable variable1,
                                             WorkflowVariable variable2)
        {
            return variable1.Name == variable2.Name &&
                   AreVariableTypesEqual(variable1, variable2);
        }
    }
}
