/*
 * Models a workflow step that holds start variable mappings and an optional version identity. Its
 * runtime instance is created by PushStepInstance.Create from the current trinkets without the
 * common ones, together with the context's table factory. The variables it reports as used are the
 * value symbols found in the compiled mapping expressions. Pack and the packed constructor carry
 * the mappings and version, while the container constructor takes only the mappings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model
{
	public class PushStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
	{
		/// <summary>
		/// Push steps take no data sources.
		/// </summary>
		public PushStep(Workflow workflow) : base(workflow, Enumerable.Empty<DataNode>()) { }

		public PushStep(Workflow workflow, Guid versionId)
			: this(workflow)
		{
			VersionId = versionId;
		}

		public VariableMappingCollection StartVariableMappings { get; set; }

		/// <summary>
		/// Null means no specific version was given.
		/// </summary>
		public Guid? VersionId { get; private set; }
		
		protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			return await PushStepInstance.Create(
				this,
				trinkets.Exclude(runtimeContext.CommonTrinkets.Names),
				runtimeContext.TableFactory);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// Without mappings no names are reported; symbols from several expressions are joined
			// without removing duplicates.
			IEnumerable<string> names = StartVariableMappings?.GetCompiledMappingExpressions()
				.SelectMany(expression => expression.FindAllValueSymbolsWithFunctions()) ?? Enumerable.Empty<string>();
			foreach (string name in names) {
				yield return name;
			}
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPushStep()
			{
				StartVariableMappings = Packer.PackMany((StartVariableMappings ?? new VariableMappingCollection()).OfType<ICanBePacked>(), packingContext),
				VersionId = VersionId?.ToString()
			}.WithParent(PackSingleConnectionStep(packingContext));
		}

		public PushStep(PackedPushStep packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			StartVariableMappings = new VariableMappingCollection(Unpacker.UnpackMany<VariableMapping>(packed.StartVariableMappings, packingContext).ToArray());
			// Data packed without a version reads as no specific version.
			VersionId = string.IsNullOrEmpty(packed.VersionId) ? (Guid?)null : Guid.Parse(packed.VersionId);
		}

		public PushStep(PushStepContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			StartVariableMappings = container.StartVariableMappings;
		}
	}
}
