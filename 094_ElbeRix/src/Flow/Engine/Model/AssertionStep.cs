/*
 * Models a workflow step that holds a localized message and a rule condition and follows one
 * outgoing connection. Creating an instance only hands the step itself to a new
 * AssertionStepInstance; neither the message nor the condition is resolved here. Packing stores
 * the condition as its expression text and the message through the packer. The unpacking
 * constructor reverses both.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class AssertionStep : SingleConnectionStep, ICanBePacked
    {
        LocalizedTemplateString message;
        RuleSet condition;

        public AssertionStep(LocalizedTemplateString message, RuleSet condition, Workflow workflow) : base(workflow)
        {
            this.Message = message;
            this.Condition = condition;
        }

        public LocalizedTemplateString Message
        {
            get { return message; }
            private set { message = value; }
        }

        public RuleSet Condition
        {
            get => condition;
            private set => condition = value;
        }

        /// <summary>
        /// Both the trinket space and the execution context are ignored. The instance receives only
        /// this step.
        /// </summary>
        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return new AssertionStepInstance(this);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedAssertionStep
            {
                Condition = Condition.Expression,
                Message = Packer.Pack(Message, packingContext)
            };

            // WithParent attaches the single-connection data packed by the base class. The
            // unpacking constructor hands that back to the base through packed.Parent.
            return packed.WithParent(PackSingleConnectionStep(packingContext));
        }

        public AssertionStep(PackedAssertionStep packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Message = Unpacker.Unpack<LocalizedTemplateString>(packed.Message, packingContext);
            // Only the expression string survives packing, so the rule set is rebuilt from that
            // text.
            Condition = new RuleSet(packed.Condition);
        }
    }
}
