/*
 * Wraps a DateTime as a simple trinket with millisecond-precision equality and comparison against
 * trinkets, raw DateTimes or parseable text. XML and opt-in JSON serialization skip Value and go
 * through __Value, which converts it to and from invariant-culture text.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using DateTime = System.DateTime;
using Newtonsoft.Json;

namespace ElbeRix.Connector.Data
{
    /// <summary>
    /// Represents a DateTime
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class DateTimeTrinket : SimpleTrinket
    {
        [XmlIgnore]
        public DateTime Value { get; set; }

        public DateTimeTrinket()
        {
        }

        public DateTimeTrinket(DateTime dateTime)
        {
            Value = dateTime;
        }

        /// <summary>
        /// Fields are compared down to the millisecond, so sub-millisecond ticks and Kind are
        /// ignored: 10:00:00.0001 and 10:00:00.0009 are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var trinket = obj as DateTimeTrinket;

            return (trinket != null &&
                    Value.Year == trinket.Value.Year &&
                    Value.Month == trinket.Value.Month &&
                    Value.Day == trinket.Value.Day &&
                    Value.Hour == trinket.Value.Hour &&
                    Value.Minute == trinket.Value.Minute &&
                    Value.Second == trinket.Value.Second &&
                    Value.Millisecond == trinket.Value.Millisecond);
        }

        public override int GetHashCode()
        {
            // The hash uses ticks truncated to milliseconds and ignores Kind, matching Equals.
            return (Value.Ticks / TimeSpan.TicksPerMillisecond).GetHashCode();
        }

        public override object ToNativeType()
        {
            return Value;
        }

        [XmlElement("Value")]
        [JsonProperty("Value")]
        public string __Value
        {
            get
            {
                // The invariant general pattern has no fractional seconds, so milliseconds do not
                // survive a serialize-then-deserialize round trip.
                return Value.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                Value = DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        public override int CompareTo(object obj)
        {
            if (obj is DateTimeTrinket)
            {
                return Value.CompareTo((obj as DateTimeTrinket).Value);
            }

            else if (obj is DateTime)
            {
                return Value.CompareTo((DateTime)obj);
            }

            // Anything else is compared through its text; null becomes a default trinket, whose
            // "0001-01-01 00:00:00" text parses to DateTime.MinValue.
            DateTime result;

            //Try parse other object as DateTime
            if (!DateTime.TryParse((obj ?? new DateTimeTrinket()).ToString(), out result))
            {
                return base.CompareTo(obj);
            }

            return Value.CompareTo(result);
        }

        public static bool TryParse(string str, out DateTimeTrinket result)
        {
            // Parsing uses the current culture; unlike the boolean and numeric parsers, empty or
            // null text fails and leaves result null.
            DateTime value;

            result = DateTime.TryParse(str, out value) ? new DateTimeTrinket(value) : null;

            return result != null;
        }

        public static bool TryParse(string str, IFormatProvider provider, DateTimeStyles styles, out DateTimeTrinket result)
        {
            DateTime value;

            result = DateTime.TryParse(str, provider, styles, out value) ? new DateTimeTrinket(value) : null;

            return result != null;
        }

        /// <summary>
        /// Display uses a 24-hour year-first pattern without milliseconds, unlike the invariant
        /// format written by __Value.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
