using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// The built-in functions an expression can call by name.
    /// </summary>
    public interface IFunctionLibrary
    {
        bool HasFunction(string functionName);

        IValue ExecuteFunction(string functionName, IList<FunctionParameter> parameters);
    }
}
