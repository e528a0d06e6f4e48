/*
 * Asks the user for a location, held as a string Value along with a prompt and a failure text, and
 * outputs that string. Output is acceptable with any non-empty value, or when failure is allowed
 * or the item is hidden. On reload the previous value is copied over. Packing and both unpack
 * constructors carry the same four fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class LocationInputItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public LocationInputItem(LocationInputItemTemplate template, string prompt, string value, string failureText, bool allowFailure, bool hidden, IInteractionItemHabitat habitat) : base(template, hidden, habitat)
        {
            Prompt = prompt;
            Value = value;
            FailureText = failureText;
            AllowFailure = allowFailure;
        }

        public string Prompt { get; private set; }
        /// <summary>
        /// Settable from outside so the entered location can be written in; the other fields are
        /// fixed after construction.
        /// </summary>
        public string Value { get; set; }
        public string FailureText { get; private set; }
        public bool AllowFailure { get; private set; }

        /// <summary>
        /// For example, an empty value with AllowFailure false on a visible item is not acceptable.
        /// </summary>
        public override bool IsOutputAcceptable => !string.IsNullOrEmpty(this.Value) || this.AllowFailure || this.Hidden;

        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // The value is passed through as is, with no check against IsOutputAcceptable.
            return Task.FromResult((Trinket) StringTrinket.Create(Value));
        }

        public override Task MergeFrom(InteractionItem predecessor)
        {
            // Copies the previous value whenever the predecessor is a location item, whatever the
            // template's reload merge strategy, and even when that value is empty.
            if (predecessor is LocationInputItem old)
            {
                this.Value = old.Value;
            }

            return Task.CompletedTask;
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        public new PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedLocationInputItem
                   {
                       Value = this.Value,
                       Prompt = this.Prompt,
                       FailureText = this.FailureText,
                       AllowFailure = this.AllowFailure
                   }.WithParent(base.Pack(packingContext));
        }

        public LocationInputItem(PackedLocationInputItem packed, PackingContext packingContext) : base(packed.Parent,packingContext)
        {
            Prompt = packed.Prompt;
            Value = packed.Value;
            AllowFailure = packed.AllowFailure;
            FailureText = packed.FailureText;
        }

        internal LocationInputItem(LocationInputItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            Value = container.Value;
            AllowFailure = container.AllowFailure;
            FailureText = container.FailureText;
        }
    }
}
