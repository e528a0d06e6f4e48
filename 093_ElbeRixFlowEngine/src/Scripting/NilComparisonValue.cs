/*
 * Represents the nil literal as a script value: it is never truthy, always reports itself as nil
 * through the adapter's true value, and cannot be iterated. Only equality and inequality are
 * supported, and any other operation raises a syntax error about invalid nil use.
 */
using System;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class NilComparisonValue : ValueBase
    {
        private readonly ILiteralAdapter _adapter;

        public NilComparisonValue(ILiteralAdapter adapter)
        {
            _adapter = adapter;
        }

        public override bool IsTruthy { get { return false; } }

        public override IValue IsNil { get { return _adapter.TrueValue; } }

        public override bool CanBeIterated { get { return false; } }

        private string alias;

        public override string Alias { get => alias; set => alias = value; }

        public override IValue Equals(IValue other)
        {
            // Equality is decided by asking the other operand whether it is nil, so nil == nil
            // yields the adapter's true value.
            return other.IsNil;
        }

        public override IValue NotEquals(IValue other)
        {
            if (other.IsNil.IsTruthy)
                return _adapter.FalseValue;
            return _adapter.TrueValue;
        }

        protected override Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException("Invalid use of nil value.");
        }
    }
}
