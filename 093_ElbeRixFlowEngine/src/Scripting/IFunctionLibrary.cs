/*
 * Function library: test for a name, run a function asynchronously with a list of
 * FunctionParameter, or get it as a FunctionValue.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IFunctionLibrary
    {
        bool HasFunction(string functionName);
        ValueTask<IValue> ExecuteFunction(string functionName, IList<FunctionParameter> parameters);
        FunctionValue GetFunctionValue(string name);
    }
}
