/*
 * Represents a value that carries an expression node and an alias but takes no part in evaluation.
 * Every operator, member access and call returns a fresh UndefinedValue. It is never truthy and
 * yields no items when iterated. Its two properties are plain settable storage that none of its
 * methods reads, so whatever uses the expression or alias must read the properties directly rather
 * than evaluate the value.
 */
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Connector.Data;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    internal class ExpressionValue : IValue
    {
        public ExpressionNode Expression { get; set; }
        public string Alias { get; set; }

        public IValue Plus(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Concat(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Minus(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Times(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Mod(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Through(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue UnaryMinus()
        {
            return new UndefinedValue();
        }

        public IValue GreaterThan(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue LessThan(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Equals(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue GreaterThanOrEquals(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue LessThanOrEquals(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue NotEquals(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue And(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Or(IValue other)
        {
            return new UndefinedValue();
        }

        public IValue Not()
        {
            return new UndefinedValue();
        }

        public IValue Dot(string symbol)
        {
            return new UndefinedValue();
        }

        /// <summary>
        /// Always false, so a condition that evaluates to this value skips the if branch and moves
        /// on to any else-if or else branch.
        /// </summary>
        public bool IsTruthy
        {
            get { return false; }
        }

        public IValue In(IValue other)
        {
            return new UndefinedValue();
        }

        /// <summary>
        /// Reports false, which agrees with Iterate yielding nothing.
        /// </summary>
        public bool CanBeIterated
        {
            get { return false; }
        }

        /// <summary>
        /// Because this is an iterator that yields break at once, callers get an empty sequence
        /// rather than null, and a foreach over this value runs its body zero times.
        /// </summary>
        public IEnumerable<IValue> Iterate()
        {
            // Don't iterate
            yield break;
        }

        public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }
    }
}
