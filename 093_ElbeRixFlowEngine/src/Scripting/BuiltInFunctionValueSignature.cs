/*
 * Presents a built-in function's parameters through IFunctionSignature by reading its Parameters
 * list on every call, so counts, names and kinds follow that list. Every parameter is reported as
 * required, with no type definition or type name.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class BuiltInFunctionValueSignature : IFunctionSignature
    {
        private readonly BuiltInFunctionValue _func;

        public BuiltInFunctionValueSignature(BuiltInFunctionValue func)
        {
            _func = func;
        }

        public int ParameterCount => _func.Parameters.Count;

        /// <summary>
        /// An index outside 0 to ParameterCount - 1 throws from the list indexer.
        /// </summary>
        public FunctionParameterKind GetParameterKind(int index)
        {
            return _func.Parameters[index].Kind;
        }

        public string GetParameterName(int index)
        {
            return _func.Parameters[index].Name;
        }

        public WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
        {
            return null;
        }

        public string GetParameterTypeNameOrNull(int index)
        {
            return null;
        }

        public bool IsRequired(int index)
        {
            return true;
        }
    }
}
