using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.WorkflowSources;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// A template for showing a form that lets the user input a value using the touchscreen.
    /// </summary>
    public class TextInputItemTemplate : InputInteractionItemTemplate, ICanBePacked
    {
        #region Storage

        private InputKeyboardType keyboardType;

        private LocalizedTemplateString defaultValue;
        private LocalizedTemplateString prompt;
        private bool allowEmpty;
        private bool multiline;
        private bool forceUppercase;
        private bool enableSuggestions;
        private bool autoTrim;
        private bool passwordMask;

        #endregion

        #region Public Interface

        /// <summary>
        /// Initializes a new <see cref="TextInputItemTemplate" />.
        /// </summary>
        /// <param name="outputVariableName">The name of the output variable the input binds to.</param>
        /// <param name="allowEmpty">Whether the user should be allowed to submit an empty value.</param>
        /// <param name="multiline">Whether the user is able to enter multiple lines of text.</param>
        /// <param name="forceUppercase">Whether the user's input should be forced to uppercase.</param>
        /// <param name="enableSuggestions">Whether the user is given suggestions for auto completion.</param>
        /// <param name="autoTrim">Whether outer whitespace is automatically trimmed from the user's input.</param>
        /// <param name="passwordMask">Whether the user's input should be hidden behind asterisks.</param>
        /// <param name="prompt">The prompt shown above the text box, with template parameters.</param>
        /// <param name="defaultValue">The default text of the input's text box with template parameters.</param>
        /// <param name="keyboardType">The type of keyboard to display for user input; default is English.</param>
        public TextInputItemTemplate(string outputVariableName, bool allowEmpty, bool multiline, bool forceUppercase,
            bool enableSuggestions, bool autoTrim, bool passwordMask, LocalizedTemplateString prompt,
            LocalizedTemplateString defaultValue, InputKeyboardType keyboardType) : base(outputVariableName)
        {
            AllowEmpty = allowEmpty;
            Multiline = multiline;
            ForceUppercase = forceUppercase;
            EnableSuggestions = enableSuggestions;
            AutoTrim = autoTrim;
            PasswordMask = passwordMask;
            // Missing prompt and default value become empty templates, so Create and Pack never
            // need a null check for them.
            Prompt = prompt ?? LocalizedTemplateString.Empty;
            DefaultValue = defaultValue ?? LocalizedTemplateString.Empty;
            // The keyboard type is kept as given; it is packed by name and falls back to English
            // only when unpacking finds no name.
            KeyboardType = keyboardType;
        }

        /// <summary>
        /// Get the value that represents the kind of keyboard to display. Used to allow user's in regions other than
        /// English complete workflows.
        /// </summary>
        public InputKeyboardType KeyboardType
        {
            get { return this.keyboardType; }
            private set { this.keyboardType = value; }
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // The default value is resolved before the item exists and written into its Value, so
            // the text box opens pre-filled with the resolved text.
            var s_defaultValue = DefaultValue.ResolveToString(trinkets, languageCode);
            // The prompt and the default are resolved with the same trinket space and language, so
            // both reflect the same moment.
            return new TextInputItem(this, Prompt.ResolveToString(trinkets, languageCode), habitat) { Value = s_defaultValue };
        }

        /// <summary>
        /// Gets the default text of the input's text box with template parameters.
        /// </summary>
        public LocalizedTemplateString DefaultValue
        {
            get { return this.defaultValue; }
            private set { this.defaultValue = value; }
        }

        /// <summary>
        /// Gets the prompt shown above the text box, with template parameters.
        /// </summary>
        public LocalizedTemplateString Prompt
        {
            get { return this.prompt; }
            private set { this.prompt = value; }
        }

        /// <summary>
        /// Gets whether the user should be allowed to submit an empty value.
        /// </summary>
        public bool AllowEmpty
        {
            get { return this.allowEmpty; }
            private set { this.allowEmpty = value; }
        }

        /// <summary>
        /// Gets whether the user is able to enter multiple lines of text.
        /// </summary>
        public bool Multiline
        {
            get { return this.multiline; }
            private set { this.multiline = value; }
        }

        /// <summary>
        /// Gets whether the user's input should be forced to uppercase.
        /// </summary>
        public bool ForceUppercase
        {
            get { return this.forceUppercase; }
            private set { this.forceUppercase = value; }
        }

        /// <summary>
        /// Gets whether the user is given suggestions for auto completion.
        /// </summary>
        public bool EnableSuggestions
        {
            get { return this.enableSuggestions; }
            private set { this.enableSuggestions = value; }
        }

        /// <summary>
        /// Gets whether outer whitespace is automatically trimmed from the user's input.
        /// </summary>
        public bool AutoTrim
        {
            get { return this.autoTrim; }
            private set { this.autoTrim = value; }
        }

        /// <summary>
        /// Gets whether the user's input should be hidden behind asterisks.
        /// </summary>
        public bool PasswordMask
        {
            get { return this.passwordMask; }
            private set { this.passwordMask = value; }
        }

        /// <summary>
        /// Gets the value of the variable that this input binds to.
        /// </summary>
        /// <param name="input">The input variables which have already been delcared.</param>
        /// <returns>The value of the variable that this input binds to.</returns>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // The text input is stored as one simple variable named after the output variable; the
            // already declared inputs are not consulted.
            return new SimpleVariable(OutputVariableName);
        }

        #endregion

        #region ICanBePacked Members

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // The keyboard type is packed by its enum name rather than its number, so reordering
            // enum members does not change stored data but renaming one does.
            return new PackedTextInputItemTemplate
            {
                Prompt = packingContext.Pack(Prompt),
                DefaultValue = packingContext.Pack(DefaultValue),
                AllowEmpty = AllowEmpty,
                Multiline = Multiline,
                ForceUppercase = ForceUppercase,
                EnableSuggestions = EnableSuggestions,
                AutoTrim = AutoTrim,
                PasswordMask = PasswordMask,
                KeyboardType = this.keyboardType.ToString()
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// The packed constructor is private; callers go through Unpack, and the base part is
        /// restored before the fields here.
        /// </summary>
        private TextInputItemTemplate(PackedTextInputItemTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            this.DefaultValue = context.Unpack<LocalizedTemplateString>(packed.DefaultValue);
            this.AllowEmpty = packed.AllowEmpty;
            this.Multiline = packed.Multiline;
            this.ForceUppercase = packed.ForceUppercase;
            this.EnableSuggestions = packed.EnableSuggestions;
            this.AutoTrim = packed.AutoTrim;
            this.PasswordMask = packed.PasswordMask;
            // Records packed without a keyboard type fall back to English; a name that matches no
            // member makes Enum.Parse throw, and the match is case-sensitive.
            this.KeyboardType = (packed.KeyboardType != null ? (InputKeyboardType)Enum.Parse(typeof(InputKeyboardType), packed.KeyboardType, false) : InputKeyboardType.English); 
        }

        /// <summary>
        /// Initializes a new <see cref="TextInputItemTemplate" /> from it's packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public static TextInputItemTemplate Unpack(PackedTextInputItemTemplate packed, PackingContext context)
        {
            return new TextInputItemTemplate(packed, context);
        }
        #endregion
    }
}
