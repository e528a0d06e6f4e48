/*
 * Name-keyed function lookup: it tests for a name, lists all names, or fetches a function as a
 * FunctionValue.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IFunctionMap
    {
        bool ContainsFunction(string name);
        IEnumerable<string> AllFunctionNames { get; }
        FunctionValue GetFunction(string name);
    }
}
