/*
 * Refers to a record variable by name. ResolveAsync looks the name up in the trinkets dictionary,
 * resolves the proxy found there and requires the result to be a RecordTrinket. Flatten does the
 * same lookup but returns the target's flattened form without any type check. Equality and hashing
 * use the name only.
 */
using System;
using System.Xml.Serialization;
using ElbeRix.Common;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Variables
{
    [Serializable, JsonObject (MemberSerialization.OptIn)]
    public class RecordVariableReference: WorkflowVariableReference
    {
        [XmlIgnore]
        public string RecordName { get; private set; }

        [Obsolete ("Used only by XmlSerializer", true)]
        public RecordVariableReference ()
        {
        }

        /// <summary>
        /// A null or empty name raises ArgumentException here, whereas RecordSetVariableReference
        /// raises ArgumentNullException.
        /// </summary>
        public RecordVariableReference (string recordName)
        {
            if (String.IsNullOrEmpty(recordName))
                throw new ArgumentException("'recordName' cannot be null or empty", "recordName");
            RecordName = recordName;
        }

		public override VariableUsage ToVariableUsage()
		{
			return new VariableUsage (WorkflowVariable.VariableType.Record, RecordName);
		}

        public override string ToString()
        {
            return RecordName;
        }

        public override bool Equals (object obj)
        {
            var other = obj as RecordVariableReference;
            return other != null && RecordName == other.RecordName;
        }

        public override int GetHashCode ()
        {
            // A null name gives 0; the parameterless constructor or the __RecordName setter can
            // leave the name null.
            return (RecordName == null) ? 0 : RecordName.GetHashCode ();
        }

        public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException ("trinkets");

            // The indexer throws KeyNotFoundException when the name is absent from the dictionary.
            var record = await trinkets [RecordName].ResolveAsync (trinkets, workflowTaskScheduler).ConfigureAwait(false);
            // The check uses is, so an instance of a RecordTrinket subclass also passes.
            if (!(record is RecordTrinket))
                throw new InvalidOperationException("Trinket is not record.");
            return record;
        }

        [XmlElement ("RecordName")]
        [JsonProperty ("RecordName")]
        public string __RecordName {
            get { return RecordName; }
            set { RecordName = value; }
        }

        public override TrinketProxy Flatten (IReadOnlyDictionary<string, TrinketProxy> trinkets)
        {
            return trinkets[RecordName].Flatten (trinkets);
        }
    }
}
