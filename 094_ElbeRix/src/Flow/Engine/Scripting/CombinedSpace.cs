/*
 * A trinket space in which each name maps to an entry pairing a trinket with its workflow
 * variable; subclasses fill it through Add. Reads return the trinket, while variable lookups and
 * enumeration return the variable, so one name serves both views.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Model.Variables;


    public abstract class CombinedSpace : ITrinketSpace
    {
        private readonly Dictionary<string, ITrinketAndVariable> dict =
                    new Dictionary<string, ITrinketAndVariable>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so each name can be added
        /// only once.
        /// </summary>
        protected void Add(string key, ITrinketAndVariable value)
        {
            this.dict.Add(key, value);
        }

        public IEnumerable<string> Names
        {
            get { return this.dict.Keys; }
        }

        public bool Contains(string name)
        {
            return this.dict.ContainsKey(name);
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException, as in GetVariable; GetVariableOrNull
        /// returns null instead.
        /// </summary>
        public Trinket Read(string name)
        {
            return this.dict[name].Trinket;
        }

        public bool ContainsVariable(string variableName)
        {
            return this.Contains(variableName);
        }

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            return this.dict.Values.Select(v => v.Variable).GetEnumerator();
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            return this.dict[variableName].Variable;
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            if (this.ContainsVariable(variableName))
                return this.dict[variableName].Variable;

            return null;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.dict.Values.Select(v => v.Variable).GetEnumerator();
        }
    }
}
