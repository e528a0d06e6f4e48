/*
 * Holds the redo data for one step as Trinket values under string keys, and the step is identified
 * by a Guid that must not be empty. Write replaces any value already stored under a key. Read
 * throws KeyNotFoundException for a key that was never written.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Provides access to the redo memory. Redo memory contains the step specific information necessary to redo the step.
    /// </summary>
    class RedoMemory
    {
        Dictionary<string, Trinket> trinkets = new Dictionary<string, Trinket>();
        readonly Guid stepIdentifier;

        public RedoMemory(Guid stepIdentifier)
        {
            if (stepIdentifier.Equals(Guid.Empty)) throw new ArgumentException("Argument 'stepIdentifier' must not be an empty guid.");
            this.stepIdentifier = stepIdentifier;
        }

        public Guid StepIdentifier { get { return stepIdentifier; }}

        public void Write(string key, Trinket value)
        {
            this.trinkets[key] = value;
        }

        public Trinket Read(string key)
        {
            return this.trinkets[key];
        }

        public IEnumerable<string> Keys { get { return this.trinkets.Keys; } }

        /// <summary>
        /// Calls Kill on each stored trinket but leaves every one of them in the dictionary, so
        /// Keys and Read still return them afterwards.
        /// </summary>
        public void Kill()
        {
            foreach (var trinket in this.trinkets.Values)
            {
                trinket.Kill();
            }
        }
    }
}
