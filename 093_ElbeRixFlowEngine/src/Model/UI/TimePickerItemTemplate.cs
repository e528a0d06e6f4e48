/*
 * Describes a time input on an interaction screen whose result goes into a simple workflow
 * variable named by the output variable name. Create resolves the localized prompt and a default
 * time. That default is the current local time of day, unless a DefaultValue template is set, in
 * which case the template is resolved to a trinket and converted to a string. When empty input is
 * allowed and the default is missing or empty, an empty default is used instead. The class also
 * lists the variables it reads and packs to, or is rebuilt from, PackedTimePickerItemTemplate or a
 * container.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class TimePickerItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        public TimePickerItemTemplate(
            string outputVariableName,
            LocalizedTemplateString prompt,
            TemplateString defaultValue,
            bool allowEmpty,
            ReloadMergeStrategy reloadMergeStrategy)
            : base(outputVariableName, reloadMergeStrategy)
        {
            Prompt = prompt;
            DefaultValue = defaultValue;
            AllowEmpty = allowEmpty;
        }

        public LocalizedTemplateString Prompt { get; private set; }

        public TemplateString DefaultValue { get; private set; }

        public bool AllowEmpty { get; private set; }

        public DateTime Value { get; set; }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return new SimpleVariable(this.OutputVariableName);
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // A null prompt becomes an empty string instead of being resolved.
            string prompt = Prompt != null ? await Prompt.ResolveToString(trinkets, languageCode) : string.Empty;
            // This is the TimeSpan string of the local clock, for example 09:30:15.5000000.
            var currentDefaultValue = DateTime.Now.TimeOfDay.ToString();

            if (DefaultValue != null)
            {
                // When a template exists, its resolved value replaces the clock time, even if it
                // converts to an empty string.
                var trinket = await DefaultValue.ResolveToTrinket(trinkets);
                currentDefaultValue = TrinketConvert.ConvertToStringTrinket(trinket).Value;
            }

            if (AllowEmpty)
            {
                // With AllowEmpty, a missing template or an empty resolved value gives an empty
                // default, so a null DefaultValue drops the clock time. Without AllowEmpty, a null
                // template keeps the clock time.
                if (DefaultValue == null || string.IsNullOrEmpty(currentDefaultValue))
                {
                    currentDefaultValue = string.Empty;
                }
            }
            string defaultValue = currentDefaultValue;

            return new TimePickerItem(this, prompt, defaultValue, await ConditionToHideTemplate.IsTruthy(trinkets), habitat);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Names are yielded in this order: hide condition, default value, then prompt, and
            // duplicates are kept.
            foreach (var item in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return item;

            foreach (var item in DefaultValue.GetNamesOfUsedVariables())
                yield return item;

            foreach (var item in Prompt.GetNamesOfUsedVariables())
                yield return item;
        }

        public PackingContainer Pack(PackingContext context)
        {
            // Prompt and default are packed through the context, and the base template's packed
            // data is attached as parent.
            return new PackedTimePickerItemTemplate()
            {
                Prompt = context.Pack(Prompt),
                DefaultValue = context.Pack(DefaultValue),
                AllowEmpty = this.AllowEmpty,
            }.WithParent(
                base.Pack(context));
        }

        public TimePickerItemTemplate(PackedTimePickerItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            // The default is unpacked as a plain TemplateString, matching the non-localized type
            // of the property.
            this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
            this.AllowEmpty = packed.AllowEmpty;
        }

        internal TimePickerItemTemplate(TimePickerItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            // Copies the already-converted values straight from the container.
            Prompt = container.Prompt;
            DefaultValue = container.DefaultValue;
            AllowEmpty = container.AllowEmpty;
        }
    }
}
