/*
 * Points at one row of a record set. RecordSet and Row are both proxies, so either can be a
 * literal or another variable reference. ResolveAsync resolves the set, then the row-index text,
 * and picks that row. Flatten rebuilds the reference with both parts flattened instead of
 * resolving them. RecordSet and Row have private setters, so serializers read and write them
 * through the __RecordSet and __Row pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ElbeRix.Common;
using Newtonsoft.Json;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Variables
{
    [Serializable, JsonObject (MemberSerialization.OptIn)]
    public class RecordSetRowVariableReference: WorkflowVariableReference
    {
        [XmlIgnore]
        public TrinketProxy RecordSet { get; private set; }

        [XmlIgnore]
        public TrinketProxy Row { get; private set; }

        /// <summary>
        /// The error flag on Obsolete makes any call from code fail to compile, but serializers can
        /// still reach this constructor by reflection and then fill the __ properties.
        /// </summary>
        [Obsolete ("Used only by XmlSerializer", true)]
        public RecordSetRowVariableReference()
        {
        }

        /// <summary>
        /// The index is stored as text: row 3 becomes a StringTrinket holding "3", which
        /// ResolveAsync later parses back into an int.
        /// </summary>
        public RecordSetRowVariableReference (string recordSetName, int row)
        {
            RecordSet = new RecordSetVariableReference (recordSetName);
            Row = new StringTrinket (row.ToString ());
        }

        public RecordSetRowVariableReference (TrinketProxy recordSet, TrinketProxy row)
        {
            if (recordSet == null)
                throw new ArgumentNullException ("recordSet");
            if (row == null)
                throw new ArgumentNullException ("row");

            RecordSet = recordSet;
            Row = row;
        }

        public override string ToString ()
        {
            return RecordSet + "[" + Row + "]";
        }

        /// <summary>
        /// A row uses the record set it is taken from; null when the set is not a variable.
        /// </summary>
        public override VariableUsage ToVariableUsage()
        {
            return (RecordSet as WorkflowVariableReference)?.ToVariableUsage();
        }

        public override bool Equals (object obj)
        {
            var other = obj as RecordSetRowVariableReference;
            return other != null && base.Equals(obj) && object.Equals (RecordSet, other.RecordSet) && object.Equals(Row, other.Row);
        }

        public override int GetHashCode ()
        {
            // Falls back to the base hash only when RecordSet is null, which can happen after
            // parameterless construction.
            return (RecordSet == null) ? base.GetHashCode() : RecordSet.GetHashCode () ^ Row.GetHashCode ();
        }

        public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException ("trinkets");

            var recordSet = await RecordSet.ResolveAsync (trinkets, workflowTaskScheduler).ConfigureAwait(false);
            var rows = TrinketConvert.Convert<RecordSetTrinket> (recordSet).GetEnumerator ().AsEnumerable ();
			var row = await Row.ResolveAsync (trinkets, workflowTaskScheduler);
			// int.Parse throws FormatException when the resolved row is not integer text.
			// ElementAt counts from zero and throws ArgumentOutOfRangeException for a negative
			// index or one past the last row.
			var rowIdx = int.Parse (row.ToString ());
            return rows.ElementAt (rowIdx);
        }

        public override TrinketProxy Flatten (IReadOnlyDictionary<string, TrinketProxy> trinkets)
        {
            return new RecordSetRowVariableReference (RecordSet.Flatten (trinkets), Row.Flatten (trinkets));
        }

        /// <summary>
        /// Because JsonObject is opt-in, only these two tagged properties are written. They share
        /// storage with RecordSet and Row.
        /// </summary>
        [XmlElement ("RecordSet"), JsonProperty ("RecordSet")]
        public TrinketProxy __RecordSet {
            get { return RecordSet; }
            set { RecordSet = value; }
        }

        [XmlElement ("Row"), JsonProperty ("Row")]
        public TrinketProxy __Row {
            get { return Row; }
            set { Row = value; }
        }
    }
}
