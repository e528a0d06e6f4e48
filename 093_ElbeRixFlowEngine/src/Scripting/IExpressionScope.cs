/*
 * Context an expression is evaluated in. It resolves variables asynchronously, resolves types as
 * an optional TypeValue, and builds a function library. It also exposes the runtime flag, the
 * expected complex type and the resolution context.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IExpressionScope
    {
        ValueTask<IValue> ResolveVariable(string symbol);
        /// <summary>
        /// HasVariable answers synchronously, without awaiting ResolveVariable.
        /// </summary>
        bool HasVariable(string symbol);
        IMaybe<TypeValue> ResolveType(string typeName);
        IFunctionLibrary CreateFunctionLibrary();
        bool IsRuntime { get; }
        IComplexContents Expectation { get; }
        IExpressionResolutionContext ResolutionContext { get; }
    }
}
