/*
 * Links a decision step to a target step under a RuleSet. Pack stores the rule expression and the
 * target identity as strings. Unpack rebuilds both and resolves the target through the Workflow on
 * top of the packing context, so it can only run while a Workflow is there.
 */
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public class DecisionStepConnection : Connection, ICanBePacked, ITypeConvertable
    {
        private readonly RuleSet ruleSet;

        public DecisionStepConnection(RuleSet ruleSet, WorkflowStep target) : base(target)
        {
            // Rejecting null here means RuleSet is never null, which DecisionStep relies on when
            // it collects variable names.
            this.ruleSet = ruleSet ?? throw new ArgumentNullException(nameof(ruleSet));
        }

        public RuleSet RuleSet => this.ruleSet;
        
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedDecisionStepConnection
            {
                Rule = this.RuleSet.Expression,
                Target = this.Target.Identity.ToString()
            };
        }

        public static DecisionStepConnection Unpack(PackedDecisionStepConnection packed, PackingContext packingContext)
        {
            return new DecisionStepConnection(new RuleSet(packed.Rule), packingContext.Peek<Workflow>().FindWorkflowStep(Guid.Parse(packed.Target)));
        }
    }
}
