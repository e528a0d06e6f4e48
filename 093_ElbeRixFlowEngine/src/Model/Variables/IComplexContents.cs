/*
 * Describes a complex type: its member variables, its functions, and per-member default values.
 * Defaults are evaluated asynchronously using an expression scope and a literal adapter.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IComplexContents
    {
        IMemberMap Members { get; }
        Boolean HasDefaultValue(String member);
        ValueTask<IValue> GetDefaultValue(String member, IExpressionScope scope, ILiteralAdapter adapter);
        IFunctionMap Functions { get; }
    }
}
