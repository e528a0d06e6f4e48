/*
 * Models a step that carries return variable names and an output record name, and whose instance
 * is given the trinket space. Pack stores both values, and the unpacking constructor restores
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
	public class PopStep : SingleConnectionStep, ICanBePacked
	{
		readonly string[] returnVariableNames;
		public string OutputRecordName { get; set; }


		public PopStep(Workflow workflow, IEnumerable<string> returnVariableNames)
			:base (workflow)
		{
			// Copied into an array, so later changes to the caller's sequence do not alter the
			// step.
			this.returnVariableNames = returnVariableNames.ToArray();
		}


		public IEnumerable<string> ReturnVariableNames
		{
			get { return returnVariableNames; }
		}


		public override WorkflowStepInstance CreateInstance( ITrinketSpace trinkets, IExecutionContext runtimeContext )
		{
			return new PopStepInstance(this, trinkets);
		}


		/// <summary>
		/// The return variable names are not reported here.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// the return records are written, not read.
			yield break;
		}


		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPopStep
			{
				OutputRecordName = OutputRecordName,
				ReturnVariableNames = ReturnVariableNames.ToList()
			}.WithParent(this.PackSingleConnectionStep(packingContext));
		}


		public PopStep(PackedPopStep packed, PackingContext packingContext)
			:base(packed.Parent, packingContext)
		{
			OutputRecordName = packed.OutputRecordName;
			// When the chain yields null, an empty array is stored instead, so ReturnVariableNames
			// is never null after unpacking.
			returnVariableNames = packed.ReturnVariableNames.With(x => x.Thing).With(x => x.ToArray()) ?? new string[0];
		}
	}
}
