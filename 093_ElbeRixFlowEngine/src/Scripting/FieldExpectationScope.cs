using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Defines a scope that allows using the 'nil' symbol, which will take the type
    /// of nil from a call-defined function returning an IComplexContents instance.
    /// </summary>
    internal class FieldExpectationScope : ChainedExpressionScope
    {
        private readonly Func<IComplexContents> _expectedTypeGetter;

        private readonly ILiteralAdapter _adapter;

        /// <summary>
        /// Initializes a new instance of the field scope.
        /// </summary>
        /// <param name="parent">The parent scope.</param>
        /// <param name="expectedTypeGetterOrNull">A function that can return the type of nil, if any.</param>
        /// <param name="adapter">The literal adapter used to convert the nil record.</param>
        public FieldExpectationScope(IExpressionScope parent, Func<IComplexContents> expectedTypeGetterOrNull, ILiteralAdapter adapter) : base(parent)
        {
            _expectedTypeGetter = expectedTypeGetterOrNull;
            _adapter = adapter;
        }

        /// <summary>
        /// Null when there is no getter.
        /// </summary>
        public override IComplexContents Expectation => _expectedTypeGetter?.Invoke();

        /// <summary>
        /// Only the symbol nil is provided here, and only when a getter exists; all other symbols
        /// fall through to the parent.
        /// </summary>
        protected override bool HasVariableOnThisLevel(string symbol) => _expectedTypeGetter != null && symbol == "nil";

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            return Actually.No<TypeValue>();
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            return new ValueTask<IValue>(ResolveVariableOnThisLevelSynchronously(symbol));
        }

        private IValue ResolveVariableOnThisLevelSynchronously(string symbol)
        {
            if (_expectedTypeGetter != null && symbol == "nil")
            {
                // The getter runs at each resolve, so nil takes the expected type current at that
                // time.
                return _adapter.ConvertNilRecord(_expectedTypeGetter.Invoke());
            }

            // Unreachable through the chained resolve, which checks presence first.
            throw new KeyNotFoundException();
        }
    }
}
