/*
 * Models a free-text input whose behaviour (uppercase, trimming, multiline, masking, keyboard
 * type, empty allowed) is read from its template. It keeps both the current Value and the
 * InitialValue it was created with, so that a reload can merge a predecessor's edits through
 * ValueMerger using the template's strategy. When output is produced, the value is normalised into
 * a string trinket, and Restore writes a trinket back into Value only.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class TextInputItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public TextInputItem(TextInputItemTemplate template, string prompt, string value, bool hidden, IInteractionItemHabitat habitat) : base(template, hidden, habitat)
        {
            Prompt = prompt;
            // Both start out equal; only Value changes afterwards, which lets a later merge tell
            // whether the user edited it.
            Value = InitialValue = value;
        }

        public new TextInputItemTemplate Template => (TextInputItemTemplate)base.Template;

        public string Prompt { get; internal set; }
        public string Value { get; set; }
        public string InitialValue { get; private set; }

        public bool AllowEmpty => Template.AllowEmpty;
        public bool Multiline => Template.Multiline;
        public bool ForceUppercase => Template.ForceUppercase;
        public bool EnableSuggestions => Template.EnableSuggestions;
        public bool AutoTrim => Template.AutoTrim;
        public bool PasswordMask => Template.PasswordMask;
        /// <summary>
        /// An empty value is acceptable only if the template allows empty input or the item is
        /// hidden. Whitespace such as "  " counts as non-empty here, even if AutoTrim later reduces
        /// it to "".
        /// </summary>
        public override bool IsOutputAcceptable => AllowEmpty || !string.IsNullOrEmpty(Value) || Hidden;
        public bool ForceNumericInput => Template.KeyboardType == InputKeyboardType.Number;
        public bool ForceUrlInput => Template.KeyboardType == InputKeyboardType.Url;
        public bool ForceEmailInput => Template.KeyboardType == InputKeyboardType.Email;

        public override Task MergeFrom(InteractionItem predecessor)
        {
            if (predecessor is TextInputItem textInputItem)
            {
                // The merge is given the predecessor's initial value and its current value, this
                // item's fresh initial value, and the reload strategy, and its result replaces
                // Value.
                Value = ValueMerger.Merge(textInputItem.InitialValue, textInputItem.Value, InitialValue, Template.ReloadMergeStrategy);
            }

            return Task.CompletedTask;
        }

        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // A null value is output as an empty string, never as null.
            var val = Value ?? "";
            if (ForceUppercase) val = val.ToUpper();
            if (AutoTrim) val = val.Trim();
            // The steps run in order: uppercase, then trim, then line endings. For example, "
            // a\nb\r" becomes "a\nb" after trimming and then "a\r\nb". Because the alternation
            // tries \r\n first, an existing CRLF is kept as one CRLF and is not doubled.
            if (Multiline) val = Regex.Replace(val, "\r\n|\r|\n", "\r\n");
            
            return Task.FromResult((Trinket)StringTrinket.Create(val));
        }

        public override ValueTask Restore(Trinket value)
        {
            // Only Value is replaced; InitialValue keeps its earlier value, so later merges still
            // compare against the original.
            Value = value.ConvertToStringTrinket().Value;
            return new ValueTask();
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedTextInputItem()
            {
                Value = Value,
                Prompt = Prompt
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// The packed form carries no InitialValue, so after this restore it takes the restored
        /// value and later merges compare against that.
        /// </summary>
        public TextInputItem(PackedTextInputItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Value = InitialValue = packed.Value;
            Prompt = packed.Prompt;
        }

        /// <summary>
        /// Unlike the packed form, the container carries InitialValue separately, so it can differ
        /// from Value after this restore.
        /// </summary>
        public TextInputItem(TextInputItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Value = container.Value;
            Prompt = container.Prompt;
            InitialValue = container.InitialValue;
        }
    }
}
