/*
 * Models a location text input with a fixed prompt, failure text and allow-failure flag, and a
 * Value that can be set from outside after construction. Output counts as acceptable when a value
 * has been entered or failure is allowed, and it is always emitted as a string trinket wrapping
 * Value, even when that is null or empty. Packing and the unpacking constructor carry all four
 * fields on top of the base item's packed data.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class LocationInputItem : InputInteractionItem, ICanBePacked
    {
        string prompt;
        string value;
        string failureText;
        bool allowFailure;

        public LocationInputItem(LocationInputItemTemplate template, string prompt, string value, string failureText,
            bool allowFailure, IInteractionItemHabitat habitat) : base(template, habitat)
        {
            Prompt = prompt;
            Value = value;
            FailureText = failureText;
            AllowFailure = allowFailure;
        }


        public string Prompt
        {
            get { return prompt; }
            private set { prompt = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public string FailureText
        {
            get { return failureText; }
            private set { failureText = value; }
        }

        public bool AllowFailure
        {
            get { return allowFailure; }
            private set { allowFailure = value; }
        }

        public override bool IsOutputAcceptable
        {
            // Value "" with AllowFailure false is rejected; the same empty value with AllowFailure
            // true is accepted and passed on as an empty string trinket.
            get { return !string.IsNullOrEmpty(Value) || AllowFailure; }
        }

        protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            return new StringTrinket(Value);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedLocationInputItem()
            {
                Value = Value,
                Prompt = Prompt,
                FailureText = FailureText,
                AllowFailure = AllowFailure
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Fields are assigned straight from the packed data with no check, so a null packed value
        /// stays null.
        /// </summary>
        public LocationInputItem(PackedLocationInputItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Prompt = packed.Prompt;
            Value = packed.Value;
            AllowFailure = packed.AllowFailure;
            FailureText = packed.FailureText;
        }
    }
}
