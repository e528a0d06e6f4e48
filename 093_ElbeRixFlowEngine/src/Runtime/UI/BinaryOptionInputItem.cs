/*
 * Represents a two-choice input on an interaction step: two option values with display texts, a
 * default, and a pair of selection flags. The flags drive the rest. Output counts as available
 * only when exactly one flag is set, and GetValueAsString, ToTrinket and IsOutputAcceptable all
 * read them. MergeFrom carries a prior item's value into this one through SetValueFromString. Pack
 * and the two unpacking constructors move the option data and flags into and out of serialized
 * form.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class BinaryOptionInputItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// The default is compared with each option value to set the flags. With options "Y" and
        /// "N" and default "N", only IsOptionTwo is set. A default matching neither leaves both
        /// flags false, so output is unavailable until a value is chosen. When both option values
        /// equal the default, the else-if sets only IsOptionOne.
        /// </summary>
        public BinaryOptionInputItem(BinaryOptionInputItemTemplate template,
            string optionOneValue,
            string optionTwoValue,
            string defaultValue,
            string optionOneText,
            string optionTwoText,
            bool hidden,
            IInteractionItemHabitat habitat)
            : base(template, hidden, habitat)
        {
            InitialValue = defaultValue;

            OptionOneValue = optionOneValue;
            OptionTwoValue = optionTwoValue;

            OptionOneText = optionOneText;
            OptionTwoText = optionTwoText;

            if (optionOneValue == defaultValue)
            {
                IsOptionOne = true;
            }
            else if (optionTwoValue == defaultValue)
            {
                IsOptionTwo = true;
            }
        }

        public new BinaryOptionInputItemTemplate Template => (BinaryOptionInputItemTemplate)base.Template;

        public string InitialValue { get; private set; }

        public string OptionOneValue { get; private set; }

        public string OptionTwoValue { get; private set; }

        public bool RefuseOptionOne => this.Template.RefuseOptionOne;

        public string OptionOneText { get; private set; }

        public string OptionTwoText { get; private set; }

        public bool IsOptionOne { get; set; }

        public bool IsOptionTwo { get; set; }

        /// <summary>
        /// This only acts when the predecessor is also a BinaryOptionInputItem; any other type
        /// leaves this item's flags untouched. ValueMerger receives the predecessor's initial and
        /// current values, plus this item's initial value and the template's reload strategy, and
        /// its result is applied through SetValueFromString.
        /// </summary>
        public override Task MergeFrom(InteractionItem predecessor)
        {
            var predecessorItem = predecessor as BinaryOptionInputItem;

            if (predecessorItem != null)
            {
                var mergedValue = ValueMerger.Merge(predecessorItem.InitialValue, predecessorItem.GetValueAsString(),
                    InitialValue, Template.ReloadMergeStrategy);

                SetValueFromString(mergedValue);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns an empty string unless exactly one flag is set. Otherwise it returns the
        /// selected option's value, checked through IsOptionOne, so option two is returned whenever
        /// option one is not set.
        /// </summary>
        public string GetValueAsString()
        {
            if (IsOutputAvailable == false)
                return string.Empty;

            if (IsOptionOne == false)
                return OptionTwoValue;
            else
                return OptionOneValue;
        }

        /// <summary>
        /// Each flag is set by exact string comparison, so a value matching neither option clears
        /// both and makes output unavailable. If both option values are the same string, both flags
        /// become true, which the XOR in IsOutputAvailable also treats as unavailable.
        /// </summary>
        public void SetValueFromString(string value)
        {
            IsOptionOne = OptionOneValue.Equals(value);
            IsOptionTwo = OptionTwoValue.Equals(value);
        }

        /// <summary>
        /// Mirrors GetValueAsString but wraps the result: StringTrinket.Empty when no single option
        /// is selected, otherwise a string trinket of the selected option value.
        /// </summary>
        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            if (!IsOutputAvailable)
            {
                return Task.FromResult<Trinket>(StringTrinket.Empty);
            }
            else
            {
                return Task.FromResult<Trinket>(IsOptionOne
                    ? StringTrinket.Create(OptionOneValue)
                    : StringTrinket.Create(OptionTwoValue));
            }
        }

        public override System.Collections.Generic.IAsyncEnumerable<Treasure> FindTreasures()
        {
            return System.Linq.AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// With RefuseOptionOne set, only option two selected on its own is acceptable; otherwise
        /// exactly one option must be selected. A hidden item is acceptable whatever its flags.
        /// </summary>
        public override bool IsOutputAcceptable
            => (RefuseOptionOne
                    ? (IsOptionTwo && !IsOptionOne)
                    : IsOptionOne ^ IsOptionTwo)
                || Hidden;

        public override bool IsOutputAvailable => IsOptionOne ^ IsOptionTwo;

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #region Serialization

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedBinaryOptionInputItem
            {
                OptionOneValue = OptionOneValue,
                OptionTwoValue = OptionTwoValue,
                OptionOneText = OptionOneText,
                OptionTwoText = OptionTwoText,
                IsOptionOne = IsOptionOne,
                IsOptionTwo = IsOptionTwo,
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Restores the fields written by Pack; InitialValue is not among them and is left unset
        /// here.
        /// </summary>
        public BinaryOptionInputItem(
            PackedBinaryOptionInputItem packed,
            PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            OptionOneValue = packed.OptionOneValue;
            OptionTwoValue = packed.OptionTwoValue;
            OptionOneText = packed.OptionOneText;
            OptionTwoText = packed.OptionTwoText;
            IsOptionOne = packed.IsOptionOne;
            IsOptionTwo = packed.IsOptionTwo;
        }

        /// <summary>
        /// Also restores InitialValue, which the container carries in addition to the fields
        /// written by Pack.
        /// </summary>
        public BinaryOptionInputItem(BinaryOptionInputItemContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            OptionOneValue = container.OptionOneValue;
            OptionTwoValue = container.OptionTwoValue;
            OptionOneText = container.OptionOneText;
            OptionTwoText = container.OptionTwoText;
            IsOptionOne = container.IsOptionOne;
            IsOptionTwo = container.IsOptionTwo;
            InitialValue = container.InitialValue;
        }

        #endregion
    }
}
