/*
 * Keeps the evaluated trinket arguments of one step, keyed by name and tied to a non-empty step
 * identifier. Write stores or replaces values, and Read returns them. Kill calls Kill on every
 * stored trinket.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Ein RedoMemory für einen Step enthält alle Trinketargumente, die für einen Step ausgewertet wurden.
    /// </summary>
    class RedoMemory 
    {
        private readonly Guid stepIdentifier;
        public RedoMemory(Guid stepIdentifier)
        {
            // An empty guid is rejected, so each memory carries a non-empty step identifier.
            if (stepIdentifier.Equals(Guid.Empty)) throw new ArgumentException("Argument 'stepIdentifier' must not be an empty guid.");
            this.stepIdentifier = stepIdentifier;
        }

        public Guid StepIdentifier
        {
            get { return stepIdentifier; }
        }

        private readonly Dictionary<string, Trinket> trinkets = new Dictionary<string, Trinket>();

        public void Write(string key, Trinket value)
        {
            // Indexer assignment replaces an existing value under the same key instead of throwing
            // as Add would.
            trinkets[key] = value;
        }

        public Trinket Read(string key)
        {
            // An unknown key throws KeyNotFoundException.
            return trinkets[key];
        }

        public IEnumerable<string> Keys
        {
            get { return trinkets.Keys; }
        }

        public void Kill()
        {
            // Entries stay in the dictionary after Kill and can still be read.
            foreach (var trinket in trinkets.Values)
            {
                trinket.Kill();
            }
        }
    }
}
