/*
 * References one field of a record; the record is any TrinketProxy, or a RecordVariableReference
 * when built from a name. Resolving first resolves the record, converts it to a RecordTrinket and
 * reads the field. With no record, the field name is looked up directly among the trinkets. The __
 * properties carry the data for XML and for opt-in JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;
using Newtonsoft.Json;
using Environment = System.Environment;
using System.Xml.Serialization;

namespace ElbeRix.Workflow.Variables
{
	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public class RecordFieldVariableReference : WorkflowVariableReference
	{
		[XmlIgnore]
		public string RecordName
		{
			get
			{
				// The name is only known when the record is a RecordVariableReference; any other
				// record gives null.
				RecordVariableReference recordVariableReference = Record as RecordVariableReference;
				return recordVariableReference == null ? null : recordVariableReference.RecordName;
			}
		}

		TrinketProxy record;

		public override VariableUsage ToVariableUsage()
		{
			// The usage path is record name then field name, and RecordName can be null here.
			return new VariableUsage(WorkflowVariable.VariableType.Simple, new string[] { RecordName, FieldName });
		}

		[XmlIgnore]
		public string FieldName
		{
			get;
			private set;
		}

		[XmlIgnore]
		public TrinketProxy Record
		{
			get { return record; }
			set { record = value; }
		}

		/// <summary>
		/// Used only by XmlSerializer
		/// </summary>
		[Obsolete("Used only by XmlSerializer", true)]
		public RecordFieldVariableReference()
        { }

        public RecordFieldVariableReference(string recordName, string fieldName)
        {
            if (string.IsNullOrEmpty(recordName))
                throw new ArgumentNullException("recordName");
            if (string.IsNullOrEmpty(fieldName))
                throw new ArgumentNullException("fieldName");

			this.Record = new RecordVariableReference(recordName);
            this.FieldName = fieldName;
        }

		public RecordFieldVariableReference(TrinketProxy record, string fieldName)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (string.IsNullOrEmpty(fieldName))
				throw new ArgumentNullException("fieldName");

			this.FieldName = fieldName;
			this.Record = record;
		}

        /// <summary>
        /// Parse("Orders.Total") gives record "Orders" and field "Total". Only the first two parts
        /// are used, so "a.b.c" drops "c". An empty part, as in ".x", makes the constructor throw,
        /// and a null input fails on the Contains call.
        /// </summary>
        public static RecordFieldVariableReference Parse(string input)
        {
            if (!input.Contains('.'))
                throw new ArgumentException(Environment.NewLine + "The given string is not a workflow variable reference");

            var s = input.Split('.');
            return new RecordFieldVariableReference(s[0], s[1]);
        }

        /// <summary>
        /// With a null Record, RecordName is null too, so the text starts with the dot.
        /// </summary>
        public override string ToString() => (Record == null ? RecordName : Record.ToString()) + '.' + FieldName;

        /// <summary>
        /// Equality compares only RecordName and FieldName, not the Record object.
        /// </summary>
        public override bool Equals(object obj) => obj is RecordFieldVariableReference 
		                                           && (((RecordFieldVariableReference) obj).RecordName == RecordName && ((RecordFieldVariableReference) obj).FieldName == FieldName);
        /// <summary>
        /// Hashes by name only, matching Equals; a null RecordName hashes as zero.
        /// </summary>
        public override int GetHashCode() => (RecordName?.GetHashCode() ?? 0) ^ FieldName.GetHashCode();
        
        public override async Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, Trinkets.TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            // Without a record, FieldName is used as a plain trinket key.
            if (Record == null)
                return await trinkets[FieldName].ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);

			// The resolved record must convert to a RecordTrinket, and the field is then read from
			// it by name.
			var recordTrinket = TrinketConvert.Convert<RecordTrinket>(await Record.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
	        return recordTrinket[FieldName];
        }

		public override TrinketProxy Flatten(IReadOnlyDictionary<string, Trinkets.TrinketProxy> trinkets)
		{
			// Flattening either replaces this reference with the flattened trinket under
			// FieldName, or keeps a field reference over the flattened record.
			return Record == null ? trinkets[FieldName].Flatten(trinkets) : new RecordFieldVariableReference(Record.Flatten(trinkets), FieldName);
		}

		[XmlElement("RecordName")]
		[JsonProperty("RecordName")]
		public string __RecordName
		{
			get
			{
				return RecordName;
			}
			set
			{
				// A null name is ignored, so it does not clear a Record set from the Record
				// element; when both are present, whichever setter runs last decides Record.
				if (value != null)
					Record = new RecordVariableReference(value);
			}
		}

		[XmlElement("FieldName")]
		[JsonProperty("FieldName")]
		public string __FieldName
		{
			get
			{
				return FieldName;
			}
			set
			{
				FieldName = value;
			}
		}
		[XmlElement("Record")]
		[JsonProperty("Record")]
		public TrinketProxy __Record
		{
			get
			{
				return Record;
			}
			set
			{
				Record = value;
			}
		}
    }
}
