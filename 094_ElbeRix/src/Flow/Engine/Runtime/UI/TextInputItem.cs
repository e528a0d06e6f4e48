using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// An item used to get text input.
    /// </summary>
    public class TextInputItem : InputInteractionItem, ICanBePacked
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextInputItem"/> class.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="prompt">The prompt.</param>
        /// <param name="habitat">The habitat.</param>
        public TextInputItem(TextInputItemTemplate template, string prompt, IInteractionItemHabitat habitat)
            : base(template, habitat)
        {
            this.Prompt = prompt;
        }

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <value>The template.</value>
        public new TextInputItemTemplate Template
        {
            get
            {
                return (TextInputItemTemplate)base.Template;
            }
        }

        /// <summary>
        /// Gets the prompt.
        /// </summary>
        /// <value>The prompt.</value>
        public string Prompt { get; internal set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        /// <summary>
        /// Gets a value indicating whether empty values are allowed.
        /// </summary>
        /// <value>True if empty values are allowed.</value>
        public bool AllowEmpty
        {
            get
            {
                return this.Template.AllowEmpty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether multiline text is allowed.
        /// </summary>
        /// <value>True if multiline text is allowed.</value>
        public bool Multiline
        {
            get
            {
                return this.Template.Multiline;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to force uppercase on the input text.
        /// </summary>
        /// <value>True if uppercase should be forced.</value>
        public bool ForceUppercase
        {
            get
            {
                return this.Template.ForceUppercase;
            }
        }

        /// <summary>
        /// Gets a value indicating whether suggested values should be used.
        /// </summary>
        /// <value>True if suggested values should be used.</value>
        public bool EnableSuggestions
        {
            get
            {
                return this.Template.EnableSuggestions;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the text should be trimmed automatically.
        /// </summary>
        /// <value>True if the text should be trimmed automatically.</value>
        public bool AutoTrim
        {
            get
            {
                return this.Template.AutoTrim;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to mask the inputted text as a password.
        /// </summary>
        /// <value>True if the text should be masked.</value>
        public bool PasswordMask
        {
            get
            {
                return this.Template.PasswordMask;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the output state is acceptible.
        /// </summary>
        /// <value>True if acceptible.</value>
        public override bool IsOutputAcceptable
        {
            get
            {
                // With empty values disallowed, null and "" both fail; whitespace-only text still
                // passes because the check runs on the raw value, before any trimming.
                return this.AllowEmpty || !string.IsNullOrEmpty(this.Value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether to force a numeric input keyboard.
        /// </summary>
        /// <value>True if a numeric input keyboard should be forced.</value>
        public bool ForceNumericInput
        {
            get { return this.Template.KeyboardType == InputKeyboardType.Number; }
        }

        /// <summary>
        /// Gets a value indicating whether to force an input keyboard optimized for urls.
        /// </summary>
        /// <value>True if a url input keyboard should be forced.</value>
        public bool ForceUrlInput
        {
            get { return this.Template.KeyboardType == InputKeyboardType.Url; }
        }

        /// <summary>
        /// Gets a value indicating whether to force an input keyboard optimized for emails.
        /// </summary>
        /// <value>True if an email input keyboard should be forced.</value>
        public bool ForceEmailInput
        {
            get { return this.Template.KeyboardType == InputKeyboardType.Email; }
        }

        /// <summary>
        /// Turns this object into a trinket.
        /// </summary>
        /// <param name="trinkets">The trinkets.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected override Trinket ToTrinket(ITrinketSpace trinkets, Context.IExecutionContext context)
        {
            // Null is treated as empty so the steps below never see null.
            var val = this.Value ?? "";

            // Uppercasing uses the current culture, so results can differ between device
            // languages.
            if (this.ForceUppercase)
            {
                val = val.ToUpper();
            }

            // Trimming comes after uppercasing and before line-ending conversion, so trailing line
            // breaks are removed and never turned into CRLF.
            if (this.AutoTrim)
            {
                val = val.Trim();
            }

            if (this.Multiline)
            {
                // Turns a lone LF into CRLF and leaves an existing CRLF alone; for example
                // "a\nb\r\nc" becomes "a\r\nb\r\nc".
                val = Regex.Replace(val, "(?<!\r)\n", "\r\n");
            }

            return new StringTrinket(val);
        }

        /// <summary>
        /// Restore the value from a trinket.
        /// </summary>
        /// <param name="value">The value.</param>
        public override void Restore(Trinket value)
        {
            // Stores the value as is; uppercasing, trimming and line endings are only applied when
            // a value is produced.
            this.Value = TrinketConvert.Convert<StringTrinket>(value).Value;
        }

        /// <summary>
        /// Copy the contents from one interaction item.
        /// </summary>
        /// <param name="interactionItem">The interaction item.</param>
        public override void Copy(InteractionItem interactionItem)
        {
            // Copying from an item of another type does nothing and keeps the current value.
            var textItem = interactionItem as TextInputItem;
            if (textItem == null)
            {
                return;
            }

            this.Value = textItem.Value;
        }

        /// <summary>
        /// Packs this object for serialization.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedTextInputItem
            {
                Value = this.Value,
                Prompt = this.Prompt
            };

            // Template flags are not packed here; they are read from the template restored by the
            // base part.
            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Unpacks this object for deserialization.
        /// </summary>
        /// <param name="packed">The packed object.</param>
        /// <param name="packingContext">The packing context.</param>
        public TextInputItem(PackedTextInputItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            this.Value = packed.Value;
            this.Prompt = packed.Prompt;
        }
    }
}
