/*
 * Describes a function's parameters by index: kind, name, type definition within a scope, optional
 * type name, and whether each is required.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IFunctionSignature
    {
        int ParameterCount { get; }
        FunctionParameterKind GetParameterKind(int index);
        string GetParameterName(int index);
        WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope);
        string GetParameterTypeNameOrNull(int index);
        bool IsRequired(int index);
    }
}
