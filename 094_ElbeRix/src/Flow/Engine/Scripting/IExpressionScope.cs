/*
 * Scope an expression is evaluated in. It resolves and checks variables by symbol, creates a
 * function library, tells whether it is the runtime, and exposes an expected type and a resolution
 * context.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IExpressionScope
    {
        IValue ResolveVariable(string symbol);
        bool HasVariable(string symbol);
        IFunctionLibrary CreateFunctionLibrary();
        bool IsRuntime { get; }
        IComplexContents Expectation { get; }
        IExpressionResolutionContext ResolutionContext { get; }
    }
}
