using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.WorkflowSources;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// A time picker item template is a special form of input that lets the user select a time.
    /// </summary>
    public class TimePickerItemTemplate : InputInteractionItemTemplate, ICanBePacked
    {
        #region Storage

        private LocalizedTemplateString instructions;
        private TemplateString defaultValue;
        private bool allowEmpty;
        /// <summary>
        /// The value is neither packed nor set by Create, so it always starts as DateTime's default
        /// after construction or unpacking.
        /// </summary>
        private DateTime value;
        #endregion

        /// <summary>
        /// Initializes a new <see cref="TimePickerItemTemplate" />.
        /// </summary>
        /// <param name="outputVariableName">The name of the output variable the input binds to.</param>
        /// <param name="prompt">The prompt shown above the date/time picker.</param>
        /// <param name="defaultValue">The default value for the date/time picker.</param>
        /// <param name="allowEmpty">Whether the control allows the user to submit an empty value.</param>
        public TimePickerItemTemplate(string outputVariableName, LocalizedTemplateString prompt, 
            TemplateString defaultValue, bool allowEmpty)
            : base(outputVariableName)
        {
            // Prompt is not replaced with an empty template when null, unlike the other inputs;
            // Create then resolves it as an empty prompt.
            Prompt = prompt;
            DefaultValue = defaultValue;
            AllowEmpty = allowEmpty;
        }

        #region Members

        /// <summary>
        /// Gets the prompt shown above the date/time picker.
        /// </summary>
        public LocalizedTemplateString Prompt
        {
            get { return this.instructions; }
            private set { this.instructions = value; }
        }

        /// <summary>
        /// Gets the default value for the date/time picker.
        /// </summary>
        public TemplateString DefaultValue
        {
            get { return this.defaultValue; }
            private set { this.defaultValue = value; }
        }

        /// <summary>
        /// Gets whether the control allows the user to submit an empty value.
        /// </summary>

        public bool AllowEmpty
        {
            get { return this.allowEmpty; }
            private set { this.allowEmpty = value; }
        }

        /// <summary>
        /// Gets or sets the value of the date/time picker.
        /// </summary>
        public DateTime Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Gets the value of the variable that this input binds to.
        /// </summary>
        /// <param name="input">The input variables which have already been delcared.</param>
        /// <returns>The value of the variable that this input binds to.</returns>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return new SimpleVariable(OutputVariableName);
        }

        #endregion
        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            string resolvedPrompt = Prompt != null ? Prompt.ResolveToString(trinkets, languageCode) : String.Empty;
            // With no default template the picker starts at the current time of day, for example
            // "14:05:30.1234567" from TimeSpan.ToString.
            string resolvedDefaultValue = DateTime.Now.TimeOfDay.ToString();

            if (DefaultValue != null)
            {
                // The default is resolved as a trinket converted to a string trinket, not as
                // localized text, so it does not depend on the language.
                resolvedDefaultValue = DefaultValue.ResolveToTrinket(trinkets).Convert<StringTrinket>().Value;
            } 

            // Only when empty input is allowed does a missing or blank default become an empty
            // string; otherwise a missing default stays at the current time.
            if (AllowEmpty)
            {
                //We currently don't support not specifying a default that should allow an empty value without
                //assuming default is 'now'. 
                if (DefaultValue == null || String.IsNullOrEmpty(resolvedDefaultValue))
                    resolvedDefaultValue = String.Empty;
            }

            return new TimePickerItem(this, resolvedPrompt, resolvedDefaultValue, habitat);
        }

        #region ICanBePacked members

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="context">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext context)
        {
            return new PackedTimePickerItemTemplate
            {
                Prompt = context.Pack(this.Prompt),
                DefaultValue = context.Pack(this.DefaultValue),
                AllowEmpty = this.AllowEmpty
            }.WithParent(base.Pack(context));
        }


        /// <summary>
        /// Constructs a <see cref="TimePickerItemTemplate" /> from it's 
        /// packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public TimePickerItemTemplate(PackedTimePickerItemTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
            this.AllowEmpty = packed.AllowEmpty;
        }
        #endregion
    }
}
