/*
 * A single-connection step holds a table trinket and a variable name, and creates a
 * TableStepInstance when executed. It can be built directly with argument checks, or restored from
 * either a packed form or a container.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model
{
    public class TableStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        public TableStep(Workflow workflow, TableTrinket trinket, string variableName,
            IEnumerable<DataNode> dataSources)
            : base(workflow, dataSources)
        {
            // Only this constructor validates. An empty or null variable name and a null trinket
            // are rejected here, but the restoring constructors copy their values without checks.
            Arg.ThrowIfNull(trinket, nameof(trinket));
            Arg.ThrowIfNullOrEmpty(variableName, nameof(variableName));
            Data = trinket;
            VariableName = variableName;
        }

        public TableTrinket Data { get; private set; }
        public string VariableName { get; private set; }

        /// <summary>
        /// Reports no used variables, not even VariableName, so UsedTrinketsFinder never counts
        /// this step's name among referenced variables.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => new string[0];

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets,
            IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new TableStepInstance(this));

        /// <summary>
        /// The trinket is packed through the packing context rather than embedded, and the packed
        /// constructor mirrors this with Unpacker.Unpack using the same context.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) =>
            new PackedTableStep
            {
                Data = packingContext.Pack(Data),
                VariableName = VariableName,
            }.WithParent(PackSingleConnectionStep(packingContext));

        public TableStep(PackedTableStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Data = Unpacker.Unpack<TableTrinket>(packed.Data, packingContext);
            VariableName = packed.VariableName;
        }

        public TableStep(TableStepContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            // The container already holds a TableTrinket, so it is taken as is with no unpacking.
            Data = container.TableTrinket;
            VariableName = container.VariableName;
        }
    }
}
