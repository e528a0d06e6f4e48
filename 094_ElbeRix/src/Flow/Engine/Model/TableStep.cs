/*
 * Models a single-connection step that carries a TableTrinket and the name of the variable it is
 * tied to. The public constructor checks both arguments through Arg before storing them. Pack
 * packs the trinket through the packing context and nests the base step data as its parent. The
 * unpacking constructor reverses this with Unpacker, and CreateInstance hands the step to a
 * TableStepInstance.
 */
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Parsing;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model.Packed;

namespace ElbeRix.Flow.Engine.Model
{
    public class TableStep : SingleConnectionStep, ICanBePacked
    {
        public TableStep(Workflow workflow, TableTrinket trinket, string variableName)
            : base(workflow)
        {
            Arg.ThrowIfNull(trinket, "trinket");
            Arg.ThrowIfNullOrEmpty(variableName, "variableName");

            Data = trinket;
            VariableName = variableName;
        }

        public TableTrinket Data { get; private set; }

        public string VariableName { get; private set; }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return new TableStepInstance(this);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedTableStep
            {
                Data = packingContext.Pack(Data),
                VariableName = VariableName
            }.WithParent(PackSingleConnectionStep(packingContext));
        }

        /// <summary>
        /// Unlike the public constructor, this path stores the unpacked values without the Arg
        /// checks.
        /// </summary>
        public TableStep(PackedTableStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Data = Unpacker.Unpack<TableTrinket>(packed.Data, packingContext);
            VariableName = packed.VariableName;
        }
    }
}
