/*
 * Date and time simple value. Equality and hashing work at millisecond precision. Comparison
 * accepts another trinket, a DateTime or parsable text. Display text shows whole seconds only.
 * Packing writes the value as invariant-culture text, and the packed constructor parses it back
 * with the same culture.
 */
using System;
using System.Globalization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class DateTimeTrinket : SimpleTrinket, ICanBePacked
	{
		/// <summary>
		/// Year, month and day joined by dashes, then 24-hour time with seconds. The backslashes
		/// make the colons literal rather than the culture's time separator.
		/// </summary>
		private const string STRING_FORMAT = @"yyyy-MM-dd HH\:mm\:ss";

		public DateTimeTrinket( DateTime dateTime )
		{
			Value = dateTime;
		}

		#region Properties

		public DateTime Value { get; private set; }

		#endregion

		#region Base Overrides

		/// <summary>
		/// Compares down to milliseconds and ignores Kind and sub-millisecond ticks;
		/// GetHashCode uses the ticks truncated to milliseconds, matching it.
		/// </summary>
		public override bool Equals( object obj )
		{
			var other = obj as DateTimeTrinket;
			return
				other != null &&
				Value.Year == other.Value.Year &&
				Value.Month == other.Value.Month &&
				Value.Day == other.Value.Day &&
				Value.Hour == other.Value.Hour &&
				Value.Minute == other.Value.Minute &&
				Value.Second == other.Value.Second &&
				Value.Millisecond == other.Value.Millisecond;
		}

		public override int GetHashCode()
		{
			return (Value.Ticks / TimeSpan.TicksPerMillisecond).GetHashCode();
		}

		public override object ToNativeType()
		{
			return Value;
		}

		/// <summary>
		/// Other values are compared after turning them into text and parsing it. A null argument
		/// is compared against the current time, formatted to whole seconds before parsing. Text
		/// that does not parse falls back to the base comparison.
		/// </summary>
		public override int CompareTo( object obj )
		{
			if (obj is DateTimeTrinket)
			{
				return Value.CompareTo( ((DateTimeTrinket)obj).Value );
			}
			else if (obj is DateTime)
			{
				return Value.CompareTo( (DateTime)obj );
			}
			else
			{
				DateTime result;
				if (ParseAssistant.AssistantTryParse((obj ?? new DateTimeTrinket(DateTime.Now)).ToString(), out result))
				{
					return Value.CompareTo( result );
				}
				else
				{
					return base.CompareTo( obj );
				}
			}

		}

		/// <summary>
		/// On failure, result is null and false is returned; parsing follows ParseAssistant's
		/// default rules.
		/// </summary>
		public static bool TryParse( string str, out DateTimeTrinket result )
		{
			DateTime parsedResult;
			result = ParseAssistant.AssistantTryParse( str, out parsedResult ) ? new DateTimeTrinket( parsedResult ) : null;
			return result != null;
		}

		/// <summary>
		/// Works like the TryParse above, but with a caller-chosen culture and date styles.
		/// </summary>
		public static bool TryParse( string str, IFormatProvider provider, DateTimeStyles styles, out DateTimeTrinket result )
		{
			DateTime parsedResult;
			result = ParseAssistant.AssistantTryParse( str, provider, styles, out parsedResult ) ? new DateTimeTrinket( parsedResult ) : null;
			return result != null;
		}

		/// <summary>
		/// Milliseconds are dropped, so two values with equal text can still be unequal under
		/// Equals.
		/// </summary>
		public override string ToString()
		{
			return Value.ToString( STRING_FORMAT );
		}

		#endregion

		#region ICanBePacked Members

		/// <summary>
		/// The invariant general format has no fractional seconds, so milliseconds are not carried
		/// through packing.
		/// </summary>
		public PackingContainer Pack( PackingContext packingContext )
		{
			return new PackedSimpleTrinket { Value = Value.ToString( CultureInfo.InvariantCulture ) };
		}

		public DateTimeTrinket( PackedSimpleTrinket packed, PackingContext packingContext )
			: this( DateTime.Parse( packed.Value, CultureInfo.InvariantCulture ) )
		{
		}

		#endregion
	}
}
