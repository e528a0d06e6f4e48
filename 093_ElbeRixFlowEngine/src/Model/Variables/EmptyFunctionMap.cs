/*
 * A shared, stateless function map that contains no functions; the private constructor keeps
 * Instance as the only object.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    internal class EmptyFunctionMap : IFunctionMap
    {
        private static readonly EmptyFunctionMap _instance = new();
        public static EmptyFunctionMap Instance => _instance;
        private EmptyFunctionMap() { }

        public IEnumerable<string> AllFunctionNames => Enumerable.Empty<string>();

        /// <summary>
        /// Always throws, so callers should test ContainsFunction first.
        /// </summary>
        public FunctionValue GetFunction(string name)
        {
            throw new KeyNotFoundException();
        }

        public bool ContainsFunction(string name)
        {
            return false;
        }
    }
}
