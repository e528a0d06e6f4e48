/*
 * Adds a required rule set to a connection and packs both as text: the rule's expression and the
 * target step's identity. Unpacking rebuilds the rule set from that expression and looks up the
 * target in the workflow on top of the packing context.
 */
using System;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class DecisionStepConnection : Connection, ICanBePacked
    {
        private readonly RuleSet ruleSet;
        public DecisionStepConnection(RuleSet ruleSet, WorkflowStep target)
            : base(target)
        {
            if (ruleSet == null)
                throw new ArgumentNullException("ruleSet");

            this.ruleSet = ruleSet;
        }

        public RuleSet RuleSet
        {
            get { return ruleSet; }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedDecisionStepConnection
            {
                Rule = RuleSet.Expression,
                Target = Target.Identity.ToString()
            };
            return packed;
        }

        public static DecisionStepConnection Unpack(PackedDecisionStepConnection packed, PackingContext packingContext)
        {
            return new DecisionStepConnection(
                new RuleSet(packed.Rule),
                packingContext.Peek<Workflow>().FindWorkflowStep(ParseAssistant.ParseGuid(packed.Target)));
        }
    }
}
