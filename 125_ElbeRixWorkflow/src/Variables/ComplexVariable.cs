/*
 * Base for record-set variables that own named member variables, held in a dictionary keyed by
 * each member's Name. The public constructor and the __Members setter both build that dictionary,
 * and ToVariableSubspace wraps the members in a collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace ElbeRix.Workflow.Variables
{
	[Serializable]
	public abstract class ComplexVariable : WorkflowVariable
	{
		Dictionary<string, WorkflowVariable> members = new Dictionary<string, WorkflowVariable>();

		public ComplexVariable(string name, IEnumerable<WorkflowVariable> members)
			: base(name)
		{
			// ToDictionary throws on a duplicate or null member name.
			this.members = members.ToDictionary(v => v.Name, v => v);
		}

		public override VariableType Type => VariableType.RecordSet;

		[Obsolete("This is obsolete", true)]
		public IEnumerable<string> FieldNames => members.Keys;

		[XmlIgnore]
		public IReadOnlyDictionary<string, WorkflowVariable> Members => members;

		public WorkflowVariableCollection ToVariableSubspace() => new WorkflowVariableCollection(Members.Values);

		#region Workaround for XmlSerializer's incompetence

		public ComplexVariable() { }

        /// <summary>
        /// XmlSerializer reads and writes the members through this array, since Members is ignored
        /// for XML.
        /// </summary>
        public WorkflowVariable[] __Members
		{
			get { return members.Values.ToArray(); }
			set { members = value.ToDictionary(v => v.Name, v => v); }
		}

		#endregion
	}
}
