/*
 * Base for interaction items that produce a value: Output asks the subclass to build a trinket and
 * names it after the template's output variable. Two virtual flags, true by default, report
 * whether a value can be read and whether the current state is acceptable. The filing assistant
 * comes from the item habitat, either passed in directly or peeked from the packing context.
 * Unpacking therefore needs an IInteractionItemHabitat in scope on that context.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class InputInteractionItem : InteractionItem
    {
        public new InputInteractionItemTemplate Template => (InputInteractionItemTemplate) base.Template;

        public FilingAssistant FilingAssistant { get; private set; }

        public virtual bool IsOutputAvailable => true;

        public virtual bool IsOutputAcceptable => true;

        public string OutputVariableName => Template.OutputVariableName;

        public async ValueTask<NamedTrinket> Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            var trinket = await ToTrinket(trinkets, context);
            return trinket.ToNamedTrinket(OutputVariableName);
        }

        protected abstract Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context);

        /// <summary>
        /// The default ignores the value and completes at once.
        /// </summary>
        public virtual ValueTask Restore(Trinket value)
        {
            return default(ValueTask);
        }

        /// <summary>
        /// Hides the base Pack and wraps the base record as parent, giving subclasses a three-level
        /// chain: their own record, this one, then the base record.
        /// </summary>
        internal PackedInputInteractionItem Pack(PackingContext context)
        {
            return new PackedInputInteractionItem().WithParent(base.Pack(context));
        }

        protected InputInteractionItem(
            InputInteractionItemTemplate template,
            bool hidden,
            IInteractionItemHabitat habitat)
            : base(template, hidden)
        {
            FilingAssistant = habitat.FilingAssistant;
        }

        protected InputInteractionItem(PackedInputInteractionItem packed, PackingContext context)
            : base(packed.Parent, context)
        {
            FilingAssistant = context.Peek<IInteractionItemHabitat>().FilingAssistant;
        }

        protected InputInteractionItem(InputInteractionItemContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            FilingAssistant = context.Peek<IInteractionItemHabitat>().FilingAssistant;
        }
    }
}
