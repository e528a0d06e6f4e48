using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// An interaction item which can get picked Dates
    /// </summary>
    public class DatePickerItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Creates a new DatePickerItem
        /// </summary>
        /// <param name="template"></param>
        /// <param name="prompt"></param>
        /// <param name="value"></param>
        /// <param name="habitat"></param>
        /// <param name="hidden"></param>
        public DatePickerItem(DatePickerItemTemplate template, string prompt, DateTime value, bool hidden, IInteractionItemHabitat habitat)
            : base(template, hidden, habitat)
        {
            Prompt = prompt;
            // InitialValue records the value the item was created with, so a later MergeFrom can
            // tell whether the user changed Value since then.
            Value = InitialValue = value;
            AllowEmpty = template.AllowEmpty;
        }

        /// <summary>
        /// The prompt which is shown in the UI
        /// </summary>
        public string Prompt { get; private set; }
        /// <summary>
        /// The Picked Date
        /// </summary>
        public DateTime Value { get; set; }
        /// <summary>
        /// Wheter the UI allows empty values
        /// </summary>
        public bool AllowEmpty { get; private set; }
        /// <summary>
        /// The date the item was created with
        /// </summary>
        public DateTime InitialValue { get; private set; }

        /// <inheritdoc />
        public override Task MergeFrom(InteractionItem predecessor)
        {
            if (predecessor is DatePickerItem dpi)
            {
                // The predecessor's initial and current values are passed together, so the merge
                // strategy can see what the user changed on the old item and apply that to this
                // item's new initial value.
                Value = ValueMerger.Merge(dpi.InitialValue, dpi.Value, InitialValue,
                    Template.ReloadMergeStrategy);
            }
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public override bool IsOutputAcceptable => Value != default(DateTime) || AllowEmpty || Hidden;

        /// <inheritdoc />
        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // default(DateTime) stands for "no date picked", so an unset picker yields an empty
            // string trinket rather than the minimum date.
            if (Value == default(DateTime))
            {
                return Task.FromResult<Trinket>(StringTrinket.Empty);
            }
            return Task.FromResult<Trinket>(new DateTimeTrinket(Value));
        }

        /// <inheritdoc />
        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <inheritdoc />
        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// Packs the item
        /// </summary>
        /// <param name="packingContext"></param>
        /// <returns></returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // The value is written with the invariant culture so that the DateTime.Parse in the
            // unpacking constructor, which uses the same culture, reads it back regardless of
            // device locale.
            return
                new PackedDatePickerItem()
                {
                    Value = Value.ToString(CultureInfo.InvariantCulture),
                    Prompt = Prompt,
                    AllowEmpty = AllowEmpty
                }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// The packed form carries no InitialValue, so after unpacking it takes the restored value,
        /// and a later MergeFrom compares against that.
        /// </summary>
        public DatePickerItem(PackedDatePickerItem packed, PackingContext packingContext) : base(
            packed.Parent, packingContext)
        {
            // It is fine to cast directly here to out packed types, since we 
            // are sure about the structure from the version where they 
            //  are packed.
            Value = InitialValue = DateTime.Parse(packed.Value, CultureInfo.InvariantCulture);
            Prompt = packed.Prompt;
            AllowEmpty = packed.AllowEmpty;
        }
        internal DatePickerItem(Runtime.UI.TypeConverters.Containers.DatePickerItemContainer container,PackingContext context)
            : base(container.Parent, context)
        {
            // Unlike the packed form, the container carries InitialValue, so reload merging keeps
            // working after type conversion.
            Value = container.Value;
            Prompt = container.Prompt;
            AllowEmpty = container.AllowEmpty;
            InitialValue = container.InitialValue;
        }
    }
}
