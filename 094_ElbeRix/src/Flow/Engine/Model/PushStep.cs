using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// A step to initiate another workflow.
	/// </summary>
	public class PushStep : SingleConnectionStep, ICanBePacked
	{
		public PushStep(Workflow workflow)
			:base (workflow)
		{
		}


		public PushStep(Workflow workflow, Guid versionId)
			: this(workflow)
		{
			VersionId = versionId;
		}


		#region Properties

		/// <summary>
		/// Options related to the start step of the target workflow.
		/// </summary>
		public VariableMappingCollection StartVariableMappings { get; set; }


		/// <summary>
		/// The target workflow version for the push.
		/// </summary>
		public Guid? VersionId { get; private set; }

		#endregion


		#region public

		/// <summary>
		/// Implementation of base.
		/// </summary>
		public override WorkflowStepInstance CreateInstance( ITrinketSpace trinkets, IExecutionContext runtimeContext )
		{
			return new PushStepInstance(this, trinkets, runtimeContext.TableFactory);
		}


		/// <summary>
		/// Implementation of base.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}
		#endregion


		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPushStep
			{
				StartVariableMappings = Packer.PackMany(
					(StartVariableMappings ?? new VariableMappingCollection()).OfType<ICanBePacked>(),
					packingContext),
				VersionId = VersionId?.ToString()
			}
			.WithParent(this.PackSingleConnectionStep(packingContext));
		}


		public PushStep(PackedPushStep packed, PackingContext packingContext)
			:base(packed.Parent, packingContext)
		{
			// Always assigns a collection, even when no mappings were packed.
			StartVariableMappings = new VariableMappingCollection(Unpacker.UnpackMany<VariableMapping>(packed.StartVariableMappings, packingContext).ToArray());
			// Data packed without a version reads as no specific version.
			VersionId = string.IsNullOrEmpty(packed.VersionId) ? (Guid?)null : Guid.Parse(packed.VersionId);
		}
	}
}
