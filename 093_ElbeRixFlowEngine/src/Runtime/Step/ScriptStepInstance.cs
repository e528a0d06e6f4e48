/*
 * Runs a script step's compiled flow script against the current trinkets and returns the result as
 * one named trinket under the step's target variable. The workflow's global type space, or an
 * empty set when it is null, is passed to AutomaticTypes.AddInferredTypes through the callback
 * given to Execute. The compiled program is not packed: both restoring constructors get it again
 * from the step through GetCompiledScript, so the packed form holds only the base data.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework.Serialization;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class ScriptStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public ScriptStepInstance(ScriptStep step, FlowScriptProgram compiledProgram)
            : base(step)
        {
            CompiledProgram = compiledProgram;
        }

        /// <summary>
        /// A direct cast, so a Step that is not a ScriptStep throws InvalidCastException on first
        /// use.
        /// </summary>
        private ScriptStep ScriptStep => (ScriptStep)Step;

        public FlowScriptProgram CompiledProgram { get; }

        protected override async Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            try
            {
                var globalTypeSpace = Step.Workflow.GlobalTypeSpace ?? Enumerable.Empty<ComplexVariable>();
                // The callback receives each value s from the program and adds inferred types to
                // it from the workflow's global types.
                var result = await CompiledProgram.Execute(trinkets, s => AutomaticTypes.AddInferredTypes(globalTypeSpace, s));
                return new[] { new NamedTrinket(ScriptStep.TargetVariableName, result) };
            }
            catch (System.Exception ex)
            {
                // Any exception, whether from compiling types or from running the script, is
                // reported as a design failure that carries only the message and the step.
                return new WorkflowDesignFailure(ex.Message, Step);
            }
        }

        internal ScriptStepInstance(WorkflowStepInstanceContainer container,
            PackingContext packingContext, WorkflowStep workflowStep)
            : base(container, packingContext, workflowStep)
        {
            // ScriptStep reads Step, which the base constructor sets before this body runs.
            CompiledProgram = ScriptStep.GetCompiledScript();
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
            => new Packed.PackedScriptStepInstance { }.WithParent(Pack(packingContext));

        public ScriptStepInstance(Packed.PackedScriptStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            CompiledProgram = ScriptStep.GetCompiledScript();
        }
    }
}
