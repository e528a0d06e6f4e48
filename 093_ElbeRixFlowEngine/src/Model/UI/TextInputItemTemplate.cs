using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// Template for a single-line or multi-line text field whose entry goes to one output variable.
    /// </summary>
    public class TextInputItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        public TextInputItemTemplate(
            string outputVariableName,
            bool allowEmpty,
            bool multiline,
            bool forceUppercase,
            bool enableSuggestions,
            bool autoTrim,
            bool passwordMask,
            LocalizedTemplateString prompt,
            LocalizedTemplateString defaultValue,
            InputKeyboardType keyboardType,
            ReloadMergeStrategy reloadMergeStrategy)
            : base(outputVariableName, reloadMergeStrategy)
        {
            AllowEmpty = allowEmpty;
            Multiline = multiline;
            ForceUppercase = forceUppercase;
            EnableSuggestions = enableSuggestions;
            AutoTrim = autoTrim;
            PasswordMask = passwordMask;
            // Missing prompt or default becomes the empty template, so Create and variable listing
            // never meet null here.
            Prompt = prompt ?? LocalizedTemplateString.Empty;
            DefaultValue = defaultValue ?? LocalizedTemplateString.Empty;
            KeyboardType = keyboardType;
        }

        public InputKeyboardType KeyboardType { get; private set; }

        /// <summary>
        /// Default and prompt are resolved in the requested language before the item is built; the
        /// hiding condition is evaluated last.
        /// </summary>
        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            string currentDefaultValue = await DefaultValue.ResolveToString(trinkets, languageCode);
            string prompt = await Prompt.ResolveToString(trinkets, languageCode);

            string defaultValue = currentDefaultValue;
            return new TextInputItem(this, prompt, defaultValue, await ConditionToHideTemplate.IsTruthy(trinkets), habitat);
        }

        /// <summary>
        /// If the end-user leaves the text box empty, this is the default value to use (unless <see cref="AllowEmpty"/> is true).
        /// </summary>
        public LocalizedTemplateString DefaultValue { get; private set; }

        /// <summary>
        /// The explanation to the user of what the entry is to be used for, and in which format.
        /// </summary>
        public LocalizedTemplateString Prompt { get; private set; }

        /// <summary>
        /// Whether an empty text box is a valid input.
        /// </summary>
        public bool AllowEmpty { get; private set; }

        /// <summary>
        /// Whether it should be possible to insert new line characters.
        /// </summary>
        public bool Multiline { get; private set; }

        /// <summary>
        /// Stored and packed as given; its effect lies with the created item.
        /// </summary>
        public bool ForceUppercase { get; private set; }

        /// <summary>
        /// Whether the user should be given a list of dynamic suggestions based on what they're writing, in the input bar.
        /// </summary>
        public bool EnableSuggestions { get; private set; }

        /// <summary>
        /// Whether to automatically trim the user input of whitespace, before validating it.
        /// Also sets the output variable to the trimmed version of the input.
        /// </summary>
        public bool AutoTrim { get; private set; }

        /// <summary>
        /// Whether to show input as password (masked to **** on UI).
        /// </summary>
        public bool PasswordMask { get; private set; }

        /// <summary>
        /// The output is always a simple variable named by the output variable name, whatever the
        /// input collection holds.
        /// </summary>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return new SimpleVariable(this.OutputVariableName);
        }

        /// <summary>
        /// Order is hiding condition, then default, then prompt; names may repeat.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var item in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return item;

            foreach (var item in DefaultValue.GetNamesOfUsedVariables())
                yield return item;

            foreach (var item in Prompt.GetNamesOfUsedVariables())
                yield return item;
        }

        /// <summary>
        /// Keyboard type is stored by its enum name, so renaming an enum member breaks reading
        /// older packed data.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedTextInputItemTemplate()
            {
                Prompt = packingContext.Pack(Prompt),
                DefaultValue = packingContext.Pack(DefaultValue),
                AllowEmpty = this.AllowEmpty,
                Multiline = this.Multiline,
                ForceUppercase = this.ForceUppercase,
                EnableSuggestions = this.EnableSuggestions,
                AutoTrim = this.AutoTrim,
                PasswordMask = this.PasswordMask,
                KeyboardType = this.KeyboardType.ToString(),
            }.WithParent(
                base.Pack(packingContext));
        }

        /// <summary>
        /// Private so that unpacking goes through the static Unpack method.
        /// </summary>
        private TextInputItemTemplate(PackedTextInputItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            this.DefaultValue = context.Unpack<LocalizedTemplateString>(packed.DefaultValue);
            this.AllowEmpty = packed.AllowEmpty;
            this.Multiline = packed.Multiline;
            this.ForceUppercase = packed.ForceUppercase;
            this.EnableSuggestions = packed.EnableSuggestions;
            this.AutoTrim = packed.AutoTrim;
            this.PasswordMask = packed.PasswordMask;
            // Older packed data without a keyboard type falls back to the default keyboard; an
            // unknown name makes Enum.Parse throw.
            this.KeyboardType = packed.KeyboardType != null
                ? (InputKeyboardType)Enum.Parse(typeof(InputKeyboardType), packed.KeyboardType)
                : InputKeyboardType.Text;
        }

        public static TextInputItemTemplate Unpack(PackedTextInputItemTemplate packed, PackingContext context)
        {
            return new TextInputItemTemplate(packed, context);
        }

        public TextInputItemTemplate(TextInputItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            DefaultValue = container.DefaultValue;
            AllowEmpty = container.AllowEmpty;
            Multiline = container.Multiline;
            ForceUppercase = container.ForceUppercase;
            EnableSuggestions = container.EnableSuggestions;
            AutoTrim = container.AutoTrim;
            PasswordMask = container.PasswordMask;
            KeyboardType = container.KeyboardType;
        }
    }
}
