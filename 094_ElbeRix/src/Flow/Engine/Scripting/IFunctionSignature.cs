/*
 * Describes a function's parameters by index, up to ParameterCount: kind, name, type definition in
 * a scope, optional type name, and whether the parameter is required.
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
