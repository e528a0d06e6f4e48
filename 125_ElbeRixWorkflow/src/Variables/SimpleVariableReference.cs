/*
 * Names a single simple variable and resolves it by looking the name up in the shared trinket
 * dictionary, then handing off to whatever proxy is bound there. Equality and hashing depend only
 * on the name, so two references to one name act as the same key in sets, dictionaries and
 * Distinct. Serializers reach the private setter through __VariableName, because VariableName is
 * XmlIgnore and JSON serialization is opt-in.
 */
using System;
using System.Xml.Serialization;
using ElbeRix.Common;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using ElbeRix.Connector.Data;
using Newtonsoft.Json.Serialization;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Variables
{
    [Serializable, JsonObject (MemberSerialization.OptIn)]
    public class SimpleVariableReference: WorkflowVariableReference
    {
        [XmlIgnore]
        public string VariableName { get; private set; }

		/// <summary>
		/// The usage is always typed Simple; nothing here checks what the name is actually bound
		/// to.
		/// </summary>
		public override VariableUsage ToVariableUsage()
		{
			return new VariableUsage (WorkflowVariable.VariableType.Simple, VariableName);
		}

        [Obsolete ("Used only by XmlSerializer", true)]
        public SimpleVariableReference ()
        {
        }

        public SimpleVariableReference (string variableName)
        {
            // Null or empty names are rejected, so a usable instance always has a name.
            if (string.IsNullOrEmpty (variableName))
                throw new ArgumentException ("'variableName' cannot be null or empty", "variableName");
            VariableName = variableName;
        }

        public override string ToString()
        {
            return VariableName;
        }

        public override bool Equals (object obj)
        {
            var other = obj as SimpleVariableReference;
            // String == compares ordinally, so names differing only in case are different
            // references.
            return other != null && VariableName == other.VariableName;
        }

        public override int GetHashCode ()
        {
            // A null name exists only after the serializer constructor; hashing it to 0 keeps
            // GetHashCode from throwing.
            return (VariableName == null) ? 0 : VariableName.GetHashCode ();
        }

        /// <summary>
        /// The bound proxy receives the same dictionary and scheduler, so it can itself refer to
        /// further names.
        /// </summary>
        public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException ("trinkets");

            // An unknown name throws from the dictionary indexer.
            return await trinkets [VariableName].ResolveAsync (trinkets, workflowTaskScheduler).ConfigureAwait(false);
        }

        [XmlElement ("VariableName")]
        [JsonProperty ("VariableName")]
        public string __VariableName {
            get { return VariableName; }
            set { VariableName = value; }
        }

        public override TrinketProxy Flatten (IReadOnlyDictionary<string, TrinketProxy> trinkets)
        {
            // Flattening replaces the reference with the flattened target, so no reference to the
            // name remains.
            return trinkets[VariableName].Flatten (trinkets);
        }
    }
}
