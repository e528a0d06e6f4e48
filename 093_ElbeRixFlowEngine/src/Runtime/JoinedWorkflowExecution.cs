/*
 * Holds the trinkets of a joined workflow execution and packs them for serialization. When
 * unpacked, they come back as a TrinketDictionary, not as the original space.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Threading.Tasks;
    using Framework.Serialization;
    using Packed;

    public class JoinedWorkflowExecution : ICanBePacked, ITypeConvertable
    {
        private readonly ITrinketSpace trinkets;

        public JoinedWorkflowExecution(ITrinketSpace trinkets)
        {
            this.trinkets = trinkets;
        }

        public ITrinketSpace Trinkets => this.trinkets;

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedJoinedWorkflowExecution
            {
                Trinkets = Packer.Pack(Task.Run(async () => await TrinketDictionary.Create(this.trinkets)).GetAwaiter()
                    .GetResult(), packingContext)
            };
        }

        public JoinedWorkflowExecution(PackedJoinedWorkflowExecution packed, PackingContext context)
        {
            this.trinkets = context.Unpack<TrinketDictionary>(packed.Trinkets);
        }
    }
}
