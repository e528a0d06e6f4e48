/*
 * Describes a checkbox input step. Create sets the initial checked state from an optional default
 * value, converted to a boolean trinket. It then resolves the localized prompt and the hide
 * condition and returns a CheckBoxItem tied to this template. MustBeChecked is stored, packed and
 * restored here but not read by this class's own code. Packing writes the prompt, the default and
 * the flag into a PackedCheckBoxItemTemplate whose parent holds the base data. Two constructors
 * rebuild the template from that packed form or from a type-conversion container.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class CheckBoxItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        public CheckBoxItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, bool mustBeChecked, ReloadMergeStrategy reloadMergeStrategy) : base(outputVariableName, reloadMergeStrategy)
        {
            // Prompt is used without a null check in Create and GetNamesOfUsedVariables, so
            // callers must pass a non-null prompt.
            Prompt = prompt;
            // A null default is allowed and means the box starts unchecked.
            DefaultValue = defaultValue;
            MustBeChecked = mustBeChecked;
        }

        public LocalizedTemplateString Prompt { get; private set; }

        public TemplateString DefaultValue { get; private set; }

        public bool MustBeChecked { get; private set; }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return new SimpleVariable(OutputVariableName);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var variableName in ConditionToHideTemplate.GetNamesOfUsedVariables())
            {
                yield return variableName;
            }

            foreach (var variableName in Prompt.GetNamesOfUsedVariables())
            {
                yield return variableName;
            }

            // DefaultValue may be null, as Create allows; the extension then yields no names.
            foreach (var variableName in DefaultValue.GetNamesOfUsedVariables())
            {
                yield return variableName;
            }
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // The box stays unchecked unless a non-null DefaultValue resolves to a true boolean.
            var isChecked = false;

            if (DefaultValue != null)
            {
                var defaultValueTrinket = await DefaultValue.ResolveToTrinket(trinkets);
                // The resolved value need not already be a boolean; whatever TrinketConvert maps
                // it to decides the initial state.
                isChecked = TrinketConvert.ConvertToBooleanTrinket(defaultValueTrinket).Value;
            }

            var prompt = await Prompt.ResolveToString(trinkets, languageCode);
            var cb = isChecked;
            // The hide condition is evaluated against the same trinkets as the default and the
            // prompt, before the item is built.
            bool hide = await ConditionToHideTemplate.IsTruthy(trinkets);
            return new CheckBoxItem(this, prompt, cb, hide, habitat);
        }

        #region Serialization and TypeConversion
        public PackingContainer Pack(PackingContext context)
        {
            // The template's own fields go into the packed object, and the base class's packed
            // data is attached as its parent.
            return new PackedCheckBoxItemTemplate()
            {
                Prompt = context.Pack(Prompt),
                DefaultValue = context.Pack(DefaultValue),
                MustBeChecked = MustBeChecked,
            }.WithParent(base.Pack(context));
        }

        public CheckBoxItemTemplate(PackedCheckBoxItemTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
            // The cast expects the packed data to carry MustBeChecked; a missing value fails here
            // instead of defaulting to false.
            MustBeChecked = (bool)packed.MustBeChecked;
        }

        public CheckBoxItemTemplate(CheckBoxItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
        {
            // Container values were already converted, so they are copied as they are.
            Prompt = container.Prompt;
            DefaultValue = container.DefaultValue;
            MustBeChecked = container.MustBeChecked;
        }
        #endregion
    }
}
