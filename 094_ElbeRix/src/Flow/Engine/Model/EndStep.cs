/*
 * Models the final step of a workflow. It records which variables are returned and, optionally, a
 * link to another workflow version plus variable mappings. At runtime CreateInstance reads each
 * return variable from the trinket space into one record. Only when a linked version identifier is
 * set does it also resolve the linked mappings against those same trinkets. As a terminal step it
 * exposes no connections and refuses disconnection. Pack and the packed constructor round-trip the
 * return names, the mappings and both identifiers, which are stored as strings, with the base step
 * data packed as the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Packed;


namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>
    /// Last step of every workflow.
    /// </summary>
    public class EndStep : WorkflowStep, ICanBePacked
    {
        private string[] returnVariableNames;

        public EndStep(Workflow workflow, IEnumerable<string> returnVariableNames, Guid linkedWorkflowVersionIdentifier, Guid linkedWorkflowIdentifier, VariableMappingCollection linkedVariableMappings)
            : base(workflow)
        {
            LinkedWorkflowVersionIdentifier = linkedWorkflowVersionIdentifier;
            LinkedWorkflowIdentifier = linkedWorkflowIdentifier;
            LinkedVariableMappings = linkedVariableMappings;
            // ToArray takes a snapshot, so later changes to the caller's sequence do not reach the
            // step.
            this.returnVariableNames = returnVariableNames.ToArray();
        }
        public Guid LinkedWorkflowVersionIdentifier { get; private set; }

        public Guid LinkedWorkflowIdentifier { get; private set; }
        
        public IEnumerable<string> ReturnVariableNames { get { return returnVariableNames; } }

        /// <summary>
        /// A list of variable mappings between trinkets in this (sub-)workflow and trinkets in its parent workflow.
        /// </summary>
        public VariableMappingCollection LinkedVariableMappings { get; private set; }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            // Names and values pair up by position: for names ["a", "b"] the record gets values
            // from Read("a") and Read("b").
            var returns = new Runtime.Data.RecordTrinket(ReturnVariableNames, ReturnVariableNames.Select(n => trinkets.Read(n)));
            // Guid.Empty means "no linked workflow". LinkedVariableMappings is only dereferenced
            // in the linked branch.
            if (LinkedWorkflowVersionIdentifier != Guid.Empty)
            {
                var varValues = LinkedVariableMappings.ToTrinketDictionary(trinkets);
                return new EndStepInstance(this, returns, LinkedWorkflowVersionIdentifier, LinkedWorkflowIdentifier, varValues);
            }
            else
            {
                // An unlinked instance carries empty identifiers and no mapped values.
                return new EndStepInstance(this, returns, Guid.Empty, Guid.Empty, null);
            }
        }
        public override void Disconnect(Connection connection)
        {
            // Throws on every call.
            throw new ProgrammerSanityException("An end step cannot be connected or disconnected.");
        }

        public override IEnumerable<Connection> AllConnections
        {
            // Yields an empty sequence, so any walk over connections stops at this step.
            get { yield break; }
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        #region ICanBePacked Members

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedEndStep
            {
                ReturnVariableNames = ReturnVariableNames.ToList(),
                LinkedVariableMappings = LinkedVariableMappings != null ? Packer.PackMany(LinkedVariableMappings.OfType<ICanBePacked>(), packingContext) : null,
                LinkedWorkflowVersionIdentifier = LinkedWorkflowVersionIdentifier.ToString(),
                LinkedWorkflowIdentifier = LinkedWorkflowIdentifier.ToString(),
            }.WithParent(PackWorkflowStep(packingContext));
        }

        public EndStep(PackedEndStep packed, PackingContext context)
            : base(packed.Parent, context)
        {
            // If the chain yields null, the result falls back to an empty array, so
            // ReturnVariableNames is never null after unpacking.
            returnVariableNames = packed.ReturnVariableNames
                .IfNotNull(x => x.Thing)
                .IfNotNull(x => x.ToArray()) ?? new string[0];
            LinkedVariableMappings = packed.LinkedVariableMappings != null
                                         ? new VariableMappingCollection(Unpacker.UnpackMany<VariableMapping>(packed.LinkedVariableMappings, context).ToArray())
                                         : null;

            LinkedWorkflowVersionIdentifier = ((string)packed.LinkedWorkflowVersionIdentifier).ParseGuid();
            // A missing workflow identifier becomes Guid.Empty, whereas the version identifier is
            // always parsed.
            LinkedWorkflowIdentifier = packed.LinkedWorkflowIdentifier != null ? ((string)packed.LinkedWorkflowIdentifier).ParseGuid() : Guid.Empty;
        }

        #endregion
    }
}
