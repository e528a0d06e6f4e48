/*
 * Describes a complex type through its member and function maps. It also gives per-member default
 * values, which are built with an expression scope and a literal adapter.
 */
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IComplexContents
    {
        IMemberMap Members { get; }
        bool HasDefaultValue(string member);
        IValue GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter);
        IFunctionMap Functions { get; }
    }
}
