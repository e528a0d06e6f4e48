/*
 * Describes an input step that asks for a location and writes it to a simple variable. Create
 * resolves the prompt, the failure text and the optional default against the current trinkets. It
 * passes them, with AllowFailure and the hide condition, to a new LocationInputItem. Pack and the
 * packed constructor round-trip the four settings, and the container constructor takes them over
 * already unpacked.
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
    public class LocationInputItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        public LocationInputItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, LocalizedTemplateString failureText, bool allowFailure, ReloadMergeStrategy reloadMergeStrategy) 
            : base(outputVariableName, reloadMergeStrategy)
        {
            this.Prompt = prompt;
            this.DefaultValue = defaultValue;
            this.FailureText = failureText;
            this.AllowFailure = allowFailure;
        }

        public LocalizedTemplateString Prompt { get; private set; }
        public TemplateString DefaultValue { get; private set; }
        public LocalizedTemplateString FailureText { get; private set; }
        public bool AllowFailure { get; private set; }
        public string Value { get; set; }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // The output is a plain SimpleVariable named after OutputVariableName, with no table
            // or row shape.
            return new SimpleVariable(this.OutputVariableName);
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Without a DefaultValue template the location starts empty.
            string value = string.Empty;
            string prompt = await this.Prompt.ResolveToString(trinkets, languageCode);
            string failureText = await this.FailureText.ResolveToString(trinkets, languageCode);
            if (this.DefaultValue != null)
            {
                // The default is resolved to a trinket and converted to a string trinket, so
                // whatever the template yields is turned into text before it becomes the start
                // value.
                value = (await this.DefaultValue.ResolveToTrinket(trinkets)).ConvertToStringTrinket().Value;
            }
            // The hide condition is evaluated once here, against the same trinkets as the prompt
            // and the failure text.
            return new LocationInputItem(this, prompt, value, failureText, this.AllowFailure, await ConditionToHideTemplate.IsTruthy(trinkets), habitat);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var item in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in Prompt.GetNamesOfUsedVariables())
                yield return item;
            // DefaultValue may be null, since Create treats it as optional; the extension then
            // yields no names.
            foreach (var item in DefaultValue.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in FailureText.GetNamesOfUsedVariables())
                yield return item;
        }

        public PackingContainer Pack(PackingContext context)
        {
            // Pack and the packed constructor must agree on these four fields. The parent part
            // comes from the base class's Pack and goes back to the base through packed.Parent.
            var packed = new PackedLocationInputItemTemplate()
            {
                Prompt = context.Pack(this.Prompt),
                DefaultValue = context.Pack(this.DefaultValue),
                AllowFailure = AllowFailure,
                FailureText = context.Pack(this.FailureText)
            }
            .WithParent(base.Pack(context));
            return packed;
        }

        public LocationInputItemTemplate(PackedLocationInputItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.FailureText = context.Unpack<LocalizedTemplateString>(packed.FailureText);
            this.AllowFailure = packed.AllowFailure;
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
        }

        public LocationInputItemTemplate(LocationInputItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            this.Prompt = container.Prompt;
            this.DefaultValue = container.DefaultValue;
            this.AllowFailure = container.AllowFailure;
            this.FailureText = container.FailureText;
        }
    }
}
