/*
 * Collects named FunctionValue entries in a dictionary that only grows: Add throws on a duplicate
 * name and GetFunction throws on an unknown one, so ContainsFunction is the check to make before a
 * lookup.
 */
using ElbeRix.Flow.Engine.Scripting;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    internal class MutableFunctionMap : IFunctionMap
    {
        public void Add(string name, FunctionValue function)
        {
            _functions.Add(name, function);
        }
        public IEnumerable<string> AllFunctionNames => _functions.Keys;
        public FunctionValue GetFunction(string name) => _functions[name];
        public bool ContainsFunction(string name)
        {
            return _functions.ContainsKey(name);
        }
        private readonly Dictionary<string, FunctionValue> _functions = new Dictionary<string, FunctionValue>();
    }
}
