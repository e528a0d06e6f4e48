/*
 * Models a workflow step that carries a list of return variable names and an optional output
 * record name, and builds its runtime instance through PopStepInstance.Create. The variables it
 * reports as used are exactly its return variable names. Pack and the packed constructor carry
 * both fields across serialization, and a container can supply them directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
	public class PopStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
	{
		private readonly string[] returnVariableNames;

		public PopStep(Workflow workflow, IEnumerable<string> returnVariableNames)
			: base(workflow, Enumerable.Empty<DataNode>())
		{
			// The names are copied into an array, so later changes to the caller's sequence do not
			// reach the step.
			this.returnVariableNames = returnVariableNames.ToArray();
		}

		public IEnumerable<string> ReturnVariableNames => this.returnVariableNames;

		public string OutputRecordName { get; set; }

		protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			return await PopStepInstance.Create(this, trinkets);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// The names are yielded lazily, in stored order, with duplicates kept.
			foreach (string variableName in ReturnVariableNames) {
				yield return variableName;
			}
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPopStep()
			{
				OutputRecordName = OutputRecordName,
				ReturnVariableNames = ReturnVariableNames.ToList()
			}.WithParent(PackSingleConnectionStep(packingContext));
		}

		public PopStep(PackedPopStep packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			OutputRecordName = packed.OutputRecordName;
			// If the packed list or its content is null, an empty array is stored instead, so
			// ReturnVariableNames can still be enumerated.
			returnVariableNames = packed.ReturnVariableNames.With(x => x.Thing).With(x => x.ToArray()) ?? System.Array.Empty<string>();
		}

		public PopStep(PopStepContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			OutputRecordName = container.OutputRecordName;
			// The container's array is stored as it is, without a copy.
			returnVariableNames = container.ReturnVariableNames;
		}
	}
}
