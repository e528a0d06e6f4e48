/*
 * Function library that checks for a function by name, executes it with a parameter list, or
 * returns it as a FunctionValue.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IFunctionLibrary
    {
        bool HasFunction(string functionName);
        IValue ExecuteFunction(string functionName, IList<FunctionParameter> parameters);
		FunctionValue GetFunctionValue(string name);
    }
}
