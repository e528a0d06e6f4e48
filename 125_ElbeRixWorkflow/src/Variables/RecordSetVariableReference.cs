/*
 * Refers to a record set variable by name alone. Both resolving and flattening look that name up
 * in the trinkets dictionary and hand off to the proxy found there, so the reference itself holds
 * no data. Equality and hashing use only the name.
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
    public class RecordSetVariableReference: WorkflowVariableReference
    {
        [XmlIgnore]
        public string RecordSetName { get; private set; }

        [Obsolete ("Used only by XmlSerializer", true)]
        public RecordSetVariableReference()
        {
        }

        /// <summary>
        /// A null name and an empty name both raise ArgumentNullException.
        /// </summary>
        public RecordSetVariableReference (string recordSetName)
        {
            if (String.IsNullOrEmpty (recordSetName))
                throw new ArgumentNullException ("recordSetName");

            RecordSetName = recordSetName;
        }

		public override VariableUsage ToVariableUsage()
		{
			return new VariableUsage (WorkflowVariable.VariableType.RecordSet, RecordSetName);
		}

        public override bool Equals (object obj)
        {
            var other = obj as RecordSetVariableReference;
            return other != null && RecordSetName == other.RecordSetName;
        }

        public override int GetHashCode ()
        {
            // RecordSetName can be null after parameterless construction or after a null is set
            // through __RecordSetVariableName, and such a name hashes to 0.
            return (RecordSetName == null) ? 0 : RecordSetName.GetHashCode ();
        }

        public override string ToString ()
        {
            return RecordSetName;
        }

        public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException ("trinkets");
            // The dictionary indexer throws KeyNotFoundException when no trinket carries this
            // name.
            return await trinkets[RecordSetName].ResolveAsync (trinkets, workflowTaskScheduler).ConfigureAwait(false);
        }

        [XmlElement ("RecordSetVariableName")]
        [JsonProperty ("RecordSetVariableName")]
        public string __RecordSetVariableName {
            get { return RecordSetName; }
            set { RecordSetName = value; }
        }

        public override TrinketProxy Flatten (IReadOnlyDictionary<string, TrinketProxy> trinkets)
        {
            // Returns the flattened target itself rather than a new reference.
            return trinkets[RecordSetName].Flatten (trinkets);
        }
    }
}
