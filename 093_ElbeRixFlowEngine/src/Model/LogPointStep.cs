/*
 * Models a log point step: a name plus the variable usages it records. At run time it produces a
 * LogPointInstance for itself. For packing, each usage becomes a string through
 * ToTypeAndPathString, and unpacking parses those strings back with VariableUsage.ParseWithType.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model
{
    public class LogPointStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        public string Name { get; private set; }

        public VariableUsage[] Variables { get; private set; }

        /// <summary>
        /// The usages are copied into an array, so later changes to the source sequence do not
        /// affect the step.
        /// </summary>
        public LogPointStep(Workflow workflow, string name, IEnumerable<VariableUsage> usages, IEnumerable<DataNode> dataSources)
            : base(workflow, dataSources)
        {
            Name = name;
            Variables = usages.ToArray();
        }

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new LogPointInstance(this));
        }

        /// <summary>
        /// Yields only the root name of each usage, so two usages with the same root produce that
        /// name twice. A null Variables array yields nothing.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() 
        {
            foreach (var v in Variables ?? Enumerable.Empty<VariableUsage>())
            {
                yield return v.RootName;
            }
        }

        #region Pack/Unpack
        public LogPointStep(PackedLogPointStep packed, PackingContext context) : base(packed.Parent, context)
        {
            Name = packed.Name;
            // Thing holds the list of type-and-path strings, and each one is parsed back into a
            // usage.
            Variables = packed.Variables.Thing.Select(VariableUsage.ParseWithType).ToArray();
        }

        public LogPointStep(LogPointStepContainer container, PackingContext context) : base(container.Parent, context)
        {
            Name = container.Name;
            Variables = container.Variables;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The name is wrapped in a PackedString, and the usages are written as a list of
            // strings inside a PackedObject.
            return new PackedLogPointStep()
            {
                Name = new PackedString(Name),
                Variables = new PackedObject<List<string>>(Variables.Select(u => u.ToTypeAndPathString()).ToList())
            }.WithParent(PackSingleConnectionStep(packingContext));
        }
        #endregion
    }
}
