/*
 * Wraps a DateTime as a trinket. Value itself is hidden from XML and JSON is opt-in, so both
 * serializers go through __Value, which writes and reads invariant-culture text. Equality, hashing
 * and comparison work on Value, with equality and hashing cut at the millisecond.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace ElbeRix.Connector.Data
{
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

		public override bool Equals(object obj)
		{
			var i = obj as DateTimeTrinket;
			// Equal down to the millisecond, ignoring Kind and sub-millisecond ticks, as GetHashCode.
			return i != null && Value.Year == i.Value.Year && Value.Month == i.Value.Month && Value.Day == i.Value.Day && Value.Hour == i.Value.Hour && Value.Minute == i.Value.Minute && Value.Second == i.Value.Second && Value.Millisecond == i.Value.Millisecond;
		}

		public override int GetHashCode()
		{
			// Whole milliseconds since the DateTime origin, so values that Equals treats as equal
			// hash alike.
			return (Value.Ticks / TimeSpan.TicksPerMillisecond).GetHashCode();
		}

		public override object ToNativeType()
		{
			return Value;
		}

		public override int CompareTo(object obj)
		{
			if (obj is DateTimeTrinket)
			{
				return Value.CompareTo(((DateTimeTrinket)obj).Value);
			}
			if (obj is DateTime)
			{
				return Value.CompareTo((DateTime)obj);
			}

			DateTime value;
			// Other objects are compared through their text parsed in the current culture; null
			// stands for a default trinket's ToString text.
			return DateTime.TryParse((obj ?? new DateTimeTrinket()).ToString(), out value) ? Value.CompareTo(value) : base.CompareTo(obj);
		}

		public static bool TryParse(string str, out DateTimeTrinket result)
		{
			DateTime dateTime;
			result = DateTime.TryParse(str, out dateTime) ? new DateTimeTrinket(dateTime) : null;
			return result != null;
		}

		public static bool TryParse(string str, IFormatProvider provider, DateTimeStyles styles, out DateTimeTrinket result)
		{
			DateTime dateTime;
			result = DateTime.TryParse(str, provider, styles, out dateTime) ? new DateTimeTrinket(dateTime) : null;
			return result != null;
		}

		public override string ToString()
		{
			// The display form drops milliseconds: a time of 10:15:30.250 prints as 10:15:30.
			return Value.ToString("yyyy-MM-dd HH:mm:ss");
		}

		[XmlElement("Value")]
		[JsonProperty("Value")]
		public string __Value
		{
			get
			{
				// The invariant general format keeps time to whole seconds, so sub-second parts do
				// not survive a serialization round trip.
				return Value.ToString(CultureInfo.InvariantCulture);
			}
			set
			{
				Value = DateTime.Parse(value, CultureInfo.InvariantCulture);
			}
		}
	}
}
