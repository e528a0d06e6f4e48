/*
 * Models a workflow step that holds a script text and the name of a target variable, with its
 * single outgoing connection handled by the base class. CreateInstance turns it into a runtime
 * ScriptStepInstance. Pack and the packed-record constructor form a round trip: Pack nests the
 * packed base step as parent, and the constructor restores it from packed.Parent before copying
 * the two strings back.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Parsing;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Model.Packed;

namespace ElbeRix.Flow.Engine.Model
{
    public class ScriptStep : SingleConnectionStep, ICanBePacked
    {
        public ScriptStep(Workflow workflow, string script, string targetVariableName)
            : base(workflow)
        {
            Script = script;
            TargetVariableName = targetVariableName;
        }

        public string Script { get; private set; }

        public string TargetVariableName { get; private set; }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Reports no variable names, so the enumeration is always empty.
            yield break;
        }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            // Only the step itself goes to the instance, and trinkets and runtimeContext are not
            // used here.
            return new ScriptStepInstance(this);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedScriptStep
            {
                Script = Script,
                TargetVariableName = TargetVariableName
            }.WithParent(PackSingleConnectionStep(packingContext));
        }

        public ScriptStep(PackedScriptStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Script = packed.Script;
            TargetVariableName = packed.TargetVariableName;
        }
    }
}
