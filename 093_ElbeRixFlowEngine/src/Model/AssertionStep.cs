/*
 * Defines a workflow step that holds a localized message and a rule condition without resolving
 * either one. It can be built in three ways: from direct values, from the packed form that Pack
 * produces, or from an already converted container. Packing stores the condition as its expression
 * text and packs the message as a nested value. It then attaches the shared single-connection step
 * data as the parent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class AssertionStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        #region Construction
        
        public AssertionStep(
            LocalizedTemplateString message, 
            RuleSet condition, 
            Workflow workflow,
            IEnumerable<DataNode> dataSources
        ) : base(workflow, dataSources)
        {
            Message = message;
            Condition = condition;
        }

        #endregion

        #region Properties
        
        public LocalizedTemplateString Message { get; private set; }

        public RuleSet Condition { get; private set; }

        #endregion

        #region Protected
        
        /// <summary>
        /// Nothing is resolved or evaluated here, because the instance receives only this step.
        /// CheckpointStep differs: it resolves its texts before it creates its instance.
        /// </summary>
        protected override Task<WorkflowStepInstance> CreateInstance(
            ITrinketSpace trinkets,
            IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new AssertionStepInstance(this));
        }

        #endregion

        #region Operations

        /// <summary>
        /// Yields the message's variable names first and then the condition's, without removing
        /// duplicates, so a name used in both appears twice.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var name in Message.GetNamesOfUsedVariables())
            {
                yield return name;
            }
            foreach (var name in Condition.GetNamesOfUsedVariables())
            {
                yield return name;
            }
        }

        #endregion

        #region Packing
        
        public PackingContainer Pack(PackingContext packingContext) => new PackedAssertionStep
        {
            Condition = Condition.Expression,
            Message = Packer.Pack(Message, packingContext)
        }.WithParent(PackSingleConnectionStep(packingContext));

        /// <summary>
        /// Rebuilds the condition from the stored expression text, so a null or empty text makes
        /// the RuleSet constructor throw ArgumentException.
        /// </summary>
        public AssertionStep(PackedAssertionStep packed, PackingContext packingContext) :
            base(packed.Parent, packingContext)
        {
            Message = Unpacker.Unpack<LocalizedTemplateString>(packed.Message, packingContext);
            Condition = new RuleSet(packed.Condition);
        }
        
        #endregion

        public AssertionStep(AssertionStepContainer assertionStepContainer, PackingContext context) :
            base(assertionStepContainer.Parent, context)
        {
            Message = assertionStepContainer.Message;
            Condition = assertionStepContainer.Condition;
        }
    }
}
