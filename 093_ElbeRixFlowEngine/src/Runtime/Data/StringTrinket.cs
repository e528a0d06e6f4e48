/*
 * Wraps an immutable, non-null string as a trinket value that can be visited, written to JSON,
 * parsed into date or number trinkets, compared and packed. CompareTo tries a numeric comparison
 * first, then a date comparison, and only then a plain string comparison, so how two values order
 * depends on what both of them parse as.
 */
using System;

using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class StringTrinket : SimpleTrinket, ICanBePacked
    {
        /// <summary>
        /// Shared instance handed out by Create for empty input, so empty values need no fresh
        /// allocation.
        /// </summary>
        static StringTrinket empty = new StringTrinket("");
        public static StringTrinket Empty { get { return empty; } }

        /// <summary>
        /// An empty value gives the shared Empty instance; null throws as the constructor does.
        /// </summary>
        public static StringTrinket Create(string value)
        {
            return value == "" ? Empty : new StringTrinket(value);
        }

        public StringTrinket(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }

        public override object ToNativeType()
        {
            return Value;
        }
        /// <summary>
        /// Set only by the constructor, which rejects null, so Value is never null.
        /// </summary>
        public string Value { get; private set; }

        public override T Accept<T>(ITrinketVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool TryParseDateTime(out DateTimeTrinket dateTime)
        {
            return DateTimeTrinket.TryParse(Value, out dateTime);
        }

        public override bool TryParseNumber(out NumericTrinket numeric)
        {
            return NumericTrinket.TryParse(Value, out numeric);
        }

        public override void WriteValue(JsonWriterWrapper writer)
        {
            writer.WriteValue(Value);
        }
        /// <summary>
        /// A null argument is compared as an empty string; any other object is compared through its
        /// ToString text.
        /// </summary>
        public override int CompareTo(object obj)
        {
            string lhs = ToString();
            string rhs = (obj ?? new StringTrinket("")).ToString();
            // try to compare the items as if they were numbers first, that way resolution works against normalized types.
            //
            // DB conversions may change resolutions on us sometimes and would cause lexicographical checks to fail.
            //
            NumericTrinket lhsNum, rhsNum;
            // Both sides must be non-empty and parse as numbers; for example "10" and "9" then
            // order as 10 > 9, whereas the string fallback would put "10" first.
            if (!string.IsNullOrEmpty(lhs) && !string.IsNullOrEmpty(rhs) && NumericTrinket.TryParse(lhs, out lhsNum) && NumericTrinket.TryParse(rhs, out rhsNum))
                return lhsNum.CompareTo(rhsNum);

            DateTime lhsDateTime, rhsDateTime;
            if (lhs.AssistantTryParse(out lhsDateTime) && rhs.AssistantTryParse(out rhsDateTime))
                return lhsDateTime.CompareTo(rhsDateTime);

            // Culture-sensitive string comparison, used when neither the numeric nor the date path
            // applied to both sides.
            return lhs.CompareTo(rhs);
        }
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSimpleTrinket { Value = (PackedString)Value };
        }
        /// <summary>
        /// Builds a new instance even for an empty value, unlike Create, and goes through the
        /// constructor's null check.
        /// </summary>
        public static StringTrinket Unpack(PackedSimpleTrinket packed, PackingContext context)
        {
            return new StringTrinket((string)packed.Value);
        }
    }
}
