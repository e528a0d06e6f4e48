/*
 * Models the entry point a user starts a workflow from. It holds allowed role names, an optional
 * collection of start parameters, and whether a start without parameters is allowed. Pack writes
 * these into PackedUserEntryPoint under the base entry-point data, and the packed-form constructor
 * restores them.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public class UserEntryPoint : WorkflowEntryPoint, ICanBePacked
	{
		/// <summary>
		/// Never null, because both constructors replace a missing list with an empty one.
		/// </summary>
		readonly List<string> roles;
		readonly WorkflowVariableCollection startParameters;

		public UserEntryPoint(Workflow workflow, IEnumerable<string> roles, WorkflowVariableCollection startParameters, bool allowEmptyStartParameters, 
			VariableUsage seedTable, VariableUsage seedKey) : base(workflow)
		{
			this.roles = (roles ?? Enumerable.Empty<string>()).ToList();
			// May stay null here; GetNamesOfUsedVariables and StartParameters pass the null
			// through or handle it.
			this.startParameters = startParameters;
			AllowParameterlessStart = allowEmptyStartParameters;
		}

		/// <summary>
		/// Overloads with no start parameters leave parameterless start allowed.
		/// </summary>
		public UserEntryPoint(Workflow workflow, IEnumerable<string> roles) : 
			this(workflow, roles, null, true, null, null)
		{}

		public UserEntryPoint(Workflow workflow) :
			this(workflow, null, null, true, null, null)
		{}

		public IVariableSpace StartParameters { get { return startParameters; } }

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// A null parameter collection yields an empty sequence rather than throwing.
			return startParameters?.Select(p => p.Name) ?? Enumerable.Empty<string>();
		}

		public string SwimlaneIdentityOrNull
		{
			get { return Lane.Identity.ToString(); }
		}

		public IEnumerable<string> Roles { get { return roles; } }
		public bool AllowParameterlessStart { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedUserEntryPoint
				{
					Roles = roles,
					AllowParameterlessStart = AllowParameterlessStart,
					StartParameterSchema = VariableSchema.Create(startParameters)
				}.WithParent(PackWorkflowEntryPoint(packingContext));
		}

		public UserEntryPoint(PackedUserEntryPoint packed, PackingContext context) : base(packed.Parent, context)
		{
			// A packed list is cast and kept as the same instance rather than copied.
			roles = (List<string>)(packed.Roles ?? new List<string>());
			// After unpacking, start parameters are always a collection, even when the schema
			// describes none.
			startParameters = new WorkflowVariableCollection(VariableSchema.Parse(packed.StartParameterSchema));
			AllowParameterlessStart = packed.AllowParameterlessStart;
		}

	}
}
