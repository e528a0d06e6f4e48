/*
 * Models a terminal step that has no outgoing connections and no data sources. When its instance
 * is created, it reads each named return variable from the trinket space and bundles them into a
 * record. When a linked workflow version is set, it also evaluates the variable mappings against
 * the same trinket space and passes the result and the link identifiers to the instance. Packing
 * writes the identifiers as strings, and the packed and container constructors restore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
    public class EndStep : WorkflowStep, ICanBePacked, ITypeConvertable
    {
        private readonly string[] returnVariableNames;

        public EndStep(Workflow workflow, IEnumerable<string> returnVariableNames, Guid linkedWorkflowVersionIdentifier, Guid linkedWorkflowIdentifier, VariableMappingCollection linkedVariableMappings) : base(workflow, Enumerable.Empty<DataNode>())
        {
            this.LinkedWorkflowVersionIdentifier = linkedWorkflowVersionIdentifier;
            this.LinkedWorkflowIdentifier = linkedWorkflowIdentifier;
            this.LinkedVariableMappings = linkedVariableMappings;
            // The names are copied to an array, so later changes to the caller's sequence do not
            // reach the step.
            this.returnVariableNames = returnVariableNames.ToArray();
        }

        public Guid LinkedWorkflowVersionIdentifier { get; private set; }

        public Guid LinkedWorkflowIdentifier { get; private set; }

        public VariableMappingCollection LinkedVariableMappings { get; private set; }

        public IEnumerable<string> ReturnVariableNames => this.returnVariableNames;

        /// <summary>
        /// Names and values line up by position. For example, names "a" and "b" are each read in
        /// turn, and the record pairs "a" with the first value and "b" with the second.
        /// </summary>
        protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            var variableNames = this.ReturnVariableNames;
            var trinketList = await this.ReturnVariableNames.SelectAsyncValue(trinkets.Read);
            var record = new RecordTrinket(variableNames, trinketList);
            // Only the version identifier decides whether the link is used. When it is empty, both
            // identifiers are passed as Guid.Empty and no mappings are passed, whatever
            // LinkedWorkflowIdentifier holds.
            if (this.LinkedWorkflowVersionIdentifier != Guid.Empty)
            {
                var mappingCollection = await this.LinkedVariableMappings.ToTrinketDictionaryAsync(trinkets);
                return new EndStepInstance(this, record, this.LinkedWorkflowVersionIdentifier, this.LinkedWorkflowIdentifier, mappingCollection);
            }
            return new EndStepInstance(this, record, Guid.Empty, Guid.Empty, null);
        }

        /// <summary>
        /// An end step has no outgoing connections, so every disconnect request is treated as
        /// misuse and throws.
        /// </summary>
        public override void Disconnect(Connection connection)
        {
            throw new ProgrammerSanityException("An end step cannot be connected or disconnected.");
        }

        public override IEnumerable<Connection> AllConnections
        {
            get { yield break; }
        }

        /// <summary>
        /// Return names come first, followed by the symbols found in the compiled mapping
        /// expressions. Duplicates are not removed here. The null checks cover the container
        /// constructor, which assigns values as given.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            if (this.returnVariableNames != null)
            {
                foreach (var returnVariable in this.returnVariableNames)
                {
                    yield return returnVariable;
                }
            }

            if (this.LinkedVariableMappings != null)
            {
                var mappingSymbols = this.LinkedVariableMappings.GetCompiledMappingExpressions().SelectMany(e => e.FindAllValueSymbolsWithFunctions());

                foreach (var usedVariableName in mappingSymbols)
                {
                    yield return usedVariableName;
                }
            }
        }

        /// <summary>
        /// Both identifiers are written even when they are Guid.Empty. The mappings are packed only
        /// when present and are otherwise stored as null.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedEndStep
            {
                ReturnVariableNames = this.ReturnVariableNames.ToList(),
                LinkedVariableMappings = this.LinkedVariableMappings != null ? Packer.PackMany(this.LinkedVariableMappings.OfType<ICanBePacked>(), packingContext) : null,
                LinkedWorkflowVersionIdentifier = this.LinkedWorkflowVersionIdentifier.ToString(),
                LinkedWorkflowIdentifier = this.LinkedWorkflowIdentifier.ToString()
            }.WithParent(this.PackWorkflowStep(packingContext));
        }

        public EndStep(PackedEndStep packed, PackingContext context) : base(packed.Parent, context)
        {
            // If either step yields null, the fallback is an empty array, so this path always
            // leaves a non-null name array.
            this.returnVariableNames = packed.ReturnVariableNames.IfNotNull(x => x.Thing).IfNotNull(x => x.ToArray()) ?? Array.Empty<string>();
            this.LinkedVariableMappings = packed.LinkedVariableMappings != null ? new VariableMappingCollection(Unpacker.UnpackMany<VariableMapping>(packed.LinkedVariableMappings, context).ToArray()) : null;
            // The version identifier is parsed without a null check. The workflow identifier
            // defaults to Guid.Empty when it is absent.
            this.LinkedWorkflowVersionIdentifier = Guid.Parse(packed.LinkedWorkflowVersionIdentifier);
            this.LinkedWorkflowIdentifier = packed.LinkedWorkflowIdentifier != null ? Guid.Parse(packed.LinkedWorkflowIdentifier) : Guid.Empty;
        }
        
        public EndStep(EndStepContainer container, PackingContext context) : base(container.Parent, context)
        {
            // The container's values are taken as they are, without copying.
            this.returnVariableNames = container.ReturnVariableNames;
            this.LinkedVariableMappings = container.LinkedVariableMappings;
            this.LinkedWorkflowVersionIdentifier = container.LinkedWorkflowVersionIdentifier;
            this.LinkedWorkflowIdentifier = container.LinkedWorkflowIdentifier;
        }
    }
}
