/*
 * Models a workflow step that runs a connector task, identified by a task id and a connector name.
 * The step carries parameter templates, a target variable name, a reversibility flag, an optional
 * offline script and a localized client message. At run time it builds a MachineStepInstance whose
 * message is already resolved. For storage it packs to PackedMachineStep with the
 * single-connection step data attached as parent, and the packed constructor reads every field
 * back from that form.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model
{
	public class MachineStep : SingleConnectionStep, ICanBePacked
	{
		public LocalizedTemplateString ClientMessage { get; private set; }

		public MachineStep(Workflow workflow, string connectorTaskId, string connectorName, LocalizedTemplateString clientMessage, IEnumerable<TaskParameterTemplate> parameterTemplates, bool isReversible, string targetVariableName, string offlineScript) : base(workflow)
		{
			this.connectorTaskId = connectorTaskId;
			this.connectorName = connectorName;
			ClientMessage = clientMessage;
			// The templates are copied into an array, so later changes to the caller's sequence do
			// not reach the step; a null sequence throws.
			this.parameterTemplates = parameterTemplates.ToArray();
			IsReversible = isReversible;
			this.targetVariableName = targetVariableName;
			this.offlineScript = offlineScript;
		}

		public string ConnectorTaskId
		{
			get
			{
				return this.connectorTaskId;
			}
		}

		public string ConnectorName
		{
			get
			{
				return this.connectorName;
			}
		}

		public bool IsReversible { get; private set; }

		public string OfflineScript
		{
			get
			{
				return this.offlineScript;
			}
		}

		/// <summary>
		/// Returns false for both null and an empty string, so an empty script counts as no script.
		/// </summary>
		public bool HasOfflineScript
		{
			get
			{
				return !string.IsNullOrEmpty(OfflineScript);
			}
		}

		public string TargetVariableName
		{
			get
			{
				return this.targetVariableName;
			}
		}

		public IEnumerable<TaskParameterTemplate> ParameterTemplates
		{
			get
			{
				return this.parameterTemplates;
			}
		}

		public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			// The message is resolved once here, using the trinket space and the context's
			// language code, so each instance holds a fixed string. ClientMessage must not be null
			// at this point.
			return new MachineStepInstance(this, ClientMessage.ResolveToString(trinkets, runtimeContext.LanguageCode));
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}

		public MachineStep(PackedMachineStep packed, PackingContext context) : base(packed.Parent, context)
		{
			this.connectorTaskId = packed.ConnectorTaskId;
			IsReversible = packed.IsReversible;
			this.targetVariableName = packed.TargetVariableName;
			this.connectorName = packed.ConnectorName;
			this.offlineScript = packed.OfflineScript;
			ClientMessage = packed.ClientMessage.Unpack<LocalizedTemplateString>(context);
			// Nested templates are unpacked through the same context and held as an array, as in
			// the main constructor.
			this.parameterTemplates = packed.ParameterTemplates.UnpackMany<TaskParameterTemplate>(context).ToArray();
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedMachineStep
			{
				ClientMessage = ClientMessage.Pack(packingContext),
				ConnectorTaskId = ConnectorTaskId,
				ConnectorName = ConnectorName,
				OfflineScript = offlineScript,
				TargetVariableName = this.targetVariableName,
				IsReversible = IsReversible,
				ParameterTemplates = this.ParameterTemplates.Cast<ICanBePacked>().PackMany(packingContext)
			}
			.WithParent(PackSingleConnectionStep(packingContext));
		}


		/// <summary>
		/// These fields are set only in the constructors and are exposed through read-only
		/// properties.
		/// </summary>
		private readonly string connectorTaskId;
		private readonly string connectorName;
		private readonly string offlineScript;
		private readonly string targetVariableName;
		private readonly TaskParameterTemplate[] parameterTemplates;
	}
}
