using System;
using System.Globalization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// Wraps a date time.
    /// 
    /// The underlying value is represented in non-standard string form, which should allow ease of parsing and widest possible compatibility. Please be aware when using this type for cross system communication;
    /// this type does not automatically handle conversions to and from UTC, however it keeps track of the original date time kind (UTC, Local or Unspecified).
    /// </summary>
    public sealed class DateTimeTrinket : SimpleTrinket, ICanBePacked, ITypeConvertable
    {
        private const string STRING_FORMAT = @"yyyy-MM-dd HH\:mm\:ss";

        public DateTimeTrinket(DateTime dateTime)
        {
            Value = dateTime;
        }

        public DateTime Value { get; private set; }

        /// <summary>
        /// Equality compares the fields down to the millisecond, ignoring Kind and sub-millisecond
        /// ticks; GetHashCode uses the ticks truncated to milliseconds, matching it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DateTimeTrinket trinket &&
                   Value.Year == trinket.Value.Year &&
                   Value.Month == trinket.Value.Month &&
                   Value.Day == trinket.Value.Day &&
                   Value.Hour == trinket.Value.Hour &&
                   Value.Minute == trinket.Value.Minute &&
                   Value.Second == trinket.Value.Second &&
                   Value.Millisecond == trinket.Value.Millisecond;
        }

        public override int GetHashCode()
        {
            return (Value.Ticks / TimeSpan.TicksPerMillisecond).GetHashCode();
        }

        public override void WriteValue(JsonWriterWrapper writer)
        {
            writer.WriteValue(Value);
        }

        public override object ToNativeType()
        {
            return Value;
        }

        public override bool TryParseDateTime(out DateTimeTrinket dateTime)
        {
            dateTime = this;
            return true;
        }

        public override bool TryParseNumber(out NumericTrinket numeric)
        {
            numeric = null;
            return false;
        }

        /// <summary>
        /// Comparison order: another trinket, then a raw DateTime, then any value whose ToString
        /// parses as a date; otherwise the base comparison decides.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (obj is DateTimeTrinket dateTime)
            {
                return Value.CompareTo(dateTime.Value);
            }
            else if (obj is DateTime actual)
            {
                return Value.CompareTo(actual);
            }

            // Null is compared against the current local time.
            var target = obj ?? new DateTimeTrinket(DateTime.Now);

            if (DateTime.TryParse(target.ToString(), out var othDate))
            {
                return Value.CompareTo(othDate);
            }
            else
            {
                return base.CompareTo(obj);
            }
        }

        /// <summary>
        /// Parsing uses the current culture; result is null when parsing fails.
        /// </summary>
        public static bool TryParse(string str, out DateTimeTrinket result)
        {
            result = DateTime.TryParse(str, out var parsed) ? new DateTimeTrinket(parsed) : null;
            return result != null;
        }

        public static bool TryParse(string str, IFormatProvider provider, DateTimeStyles styles, out DateTimeTrinket result)
        {
            result = DateTime.TryParse(str, provider, styles, out var parsed) ? new DateTimeTrinket(parsed) : null;
            return result != null;
        }

        /// <summary>
        /// Output has no milliseconds or kind, so parsing it back loses both.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString(STRING_FORMAT);
        }

        public override T Accept<T>(ITrinketVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Packing uses invariant-culture text, which the packed constructor parses with the same
        /// culture; changing one side breaks round-tripping.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSimpleTrinket
            {
                Value = (PackedString)Value.ToString(CultureInfo.InvariantCulture)
            };
        }

        public DateTimeTrinket(PackedSimpleTrinket packed, PackingContext packingContext)
            : this(DateTime.Parse((string)packed.Value, CultureInfo.InvariantCulture))
        {
        }
    }
}
