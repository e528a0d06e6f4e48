/*
 * Models a workflow step that runs a flow script and names the variable that receives its result.
 * The script is compiled on the first call to GetCompiledScript and the result is cached in
 * compiled, so CreateInstance and GetNamesOfUsedVariables both reuse one compiled program. Script
 * is set only in the constructors, so the cached program keeps matching it. Pack writes the script
 * and the target name on top of the single-connection data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public class ScriptStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
	{
		/// <summary>
		/// Stays null until GetCompiledScript runs for the first time.
		/// </summary>
		private FlowScriptProgram compiled;

		public ScriptStep(
				Workflow workflow,
				string script,
				string targetVariableName,
				FlowScriptVersion flowScriptVersion,
				IEnumerable<DataNode> dataSources)
			: base(workflow, dataSources)
		{
			Script = script;
			TargetVariableName = targetVariableName;
			FlowScriptVersion = flowScriptVersion;
		}

		public string Script { get; private set; }

		public FlowScriptProgram GetCompiledScript()
		{
			if (compiled == null) {
				// Compilation uses the step's FlowScriptVersion through a new FlowScriptContext.
				compiled = new FlowScriptProgram(Script, new FlowScriptContext(FlowScriptVersion));
			}
			return compiled;
		}

		public string TargetVariableName { get; private set; }

		public FlowScriptVersion FlowScriptVersion { get; }

		protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			// The instance is built synchronously and returned as an already completed task.
			return Task.FromResult((WorkflowStepInstance)CreateInstance());
		}

		public ScriptStepInstance CreateInstance()
		{
			return new ScriptStepInstance(this, GetCompiledScript());
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// All symbols of the compiled script count as used variables.
			return this.GetCompiledScript()?.AllSymbols ?? System.Linq.Enumerable.Empty<string>();
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedScriptStep()
			{
				Script = Script,
				TargetVariableName = TargetVariableName,
			}.WithParent(PackSingleConnectionStep(packingContext));
		}

		public ScriptStep(PackedScriptStep packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			Script = packed.Script;
			TargetVariableName = packed.TargetVariableName;
		}

		public ScriptStep(ScriptStepContainer scriptStepContainer, PackingContext context)
			: base(scriptStepContainer.Parent, context)
		{
			this.Script = scriptStepContainer.Script;
			this.TargetVariableName = scriptStepContainer.TargetVariableName;
			this.FlowScriptVersion = scriptStepContainer.FlowScriptVersion;
		}
	}
}
