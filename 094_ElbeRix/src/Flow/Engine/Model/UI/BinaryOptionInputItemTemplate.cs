/*
 * Describes an input item that offers a choice between two options, each with a value and a
 * display text, plus a default value and a RefuseOptionOne flag. Create resolves the value
 * templates against the trinket space, and resolves the texts for the requested language as well.
 * It then builds a BinaryOptionInputItem from those strings, the template and the habitat. Pack
 * and the private constructor form a three-level round trip: this class's fields, then
 * InputInteractionItemTemplate's output name, then InteractionItemTemplate's identity and layout
 * row, each nested as the parent of the one before.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI.Packed;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class BinaryOptionInputItemTemplate : InputInteractionItemTemplate, ICanBePacked
    {
        public BinaryOptionInputItemTemplate(string outputVariableName, TemplateString optionOneValue, TemplateString optionTwoValue, bool refuseOptionOne, TemplateString defaultValue, LocalizedTemplateString optionOneText, LocalizedTemplateString optionTwoText)
            : base(outputVariableName)
        {
            OptionOneValue = optionOneValue;
            OptionTwoValue = optionTwoValue;
            RefuseOptionOne = refuseOptionOne;
            DefaultValue = defaultValue;
            OptionOneText = optionOneText;
            OptionTwoText = optionTwoText;
        }

        public TemplateString OptionOneValue { get; private set; }
        public TemplateString OptionTwoValue { get; private set; }
        public bool RefuseOptionOne { get; private set; }
        public TemplateString DefaultValue { get; private set; }
        public LocalizedTemplateString OptionOneText { get; private set; }
        public LocalizedTemplateString OptionTwoText { get; private set; }

        /// <summary>
        /// The result is always a SimpleVariable named after OutputVariableName, and the input
        /// collection is not consulted.
        /// </summary>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return new SimpleVariable(OutputVariableName);
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // RefuseOptionOne is not passed as a separate argument; the item gets it only through
            // the template reference passed as this.
            return new BinaryOptionInputItem(this, OptionOneValue.ResolveToString(trinkets), OptionTwoValue.ResolveToString(trinkets), DefaultValue.ResolveToString(trinkets), OptionOneText.ResolveToString(trinkets, languageCode), OptionTwoText.ResolveToString(trinkets, languageCode), habitat);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedBinaryOptionInputItemTemplate
            {
                OptionOneValue = packingContext.Pack(OptionOneValue),
                OptionTwoValue = packingContext.Pack(OptionTwoValue),
                RefuseOptionOne = RefuseOptionOne,
                DefaultValue = packingContext.Pack(DefaultValue),
                OptionOneText = packingContext.Pack(OptionOneText),
                OptionTwoText = packingContext.Pack(OptionTwoText)
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// This constructor is private, and callers reach it through the static Unpack method.
        /// packed.Parent restores the base-class fields.
        /// </summary>
        private BinaryOptionInputItemTemplate(PackedBinaryOptionInputItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            OptionOneValue = context.Unpack<TemplateString>(packed.OptionOneValue);
            OptionTwoValue = context.Unpack<TemplateString>(packed.OptionTwoValue);
            RefuseOptionOne = packed.RefuseOptionOne;
            DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
            OptionOneText = context.Unpack<LocalizedTemplateString>(packed.OptionOneText);
            OptionTwoText = context.Unpack<LocalizedTemplateString>(packed.OptionTwoText);
        }

        public static BinaryOptionInputItemTemplate Unpack(PackedBinaryOptionInputItemTemplate packed, PackingContext context)
        {
            return new BinaryOptionInputItemTemplate(packed, context);
        }
    }
}
