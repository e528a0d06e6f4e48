/*
 * Converts trinkets between kinds using type tests. CanConvert predicts whether a conversion is
 * allowed, each ConvertTo method handles one target, and ConvertAsync dispatches on a runtime Type
 * to them; Convert<T> and ConvertAsync<T> are typed wrappers over ConvertAsync. Each converter
 * returns the input unchanged when it already is the target type or a subclass, and throws
 * TrinketConversionException when no rule applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public static partial class TrinketConvert
	{
		/// <summary>
		/// The first test checks the exact runtime type, so a subclass of T does not match there.
		/// Text accepts numbers, booleans and dates; dates accept only text that begins with four
		/// digits, a dash, two digits, a dash and two digits; numbers accept booleans and parsable
		/// text; booleans accept any number or text.
		/// </summary>
		public static bool CanConvert<T>(this Trinket trinket) where T : Trinket
		{
			if (typeof(T) == trinket.GetType())
			{
				return true;
			}
			else if (typeof(T) == typeof(StringTrinket))
			{
				return trinket is NumericTrinket || trinket is BooleanTrinket || trinket is DateTimeTrinket;
			}
			else if (typeof(T) == typeof(DateTimeTrinket))
			{
				var asStringTrinket = trinket as StringTrinket;
				// Only the prefix is checked, so matching text that does not parse passes here and
				// then fails in ConvertToDateTimeTrinket.
				return asStringTrinket != null && Regex.IsMatch(asStringTrinket.Value, @"^\d{4}-\d{2}-\d{2}");
			}
			else if (typeof(T) == typeof(NumericTrinket))
			{
				if (trinket is BooleanTrinket)
				{
					return true;
				}

				// Parses the text as it is, without the space removal that ConvertToNumericTrinket
				// applies.
				return trinket is StringTrinket stringTrinket && NumericTrinket.TryParse(stringTrinket.Value, out var _);
			}
			else if (typeof(T) == typeof(BooleanTrinket))
			{
				return trinket is NumericTrinket || trinket is StringTrinket;
			}
			else
			{
				return false;
			}
		}

		public static T Convert<T>(this Trinket trinket) where T : Trinket
		{
			// Blocks the calling thread until the async conversion finishes; only the record and
			// table paths actually await, because they read rows through a table reader.
			return (T) ConvertAsync(trinket, typeof(T)).AsTask().GetAwaiter().GetResult();
		}

		public static async ValueTask<T> ConvertAsync<T>(this Trinket trinket) where T : Trinket
		{
			return (T) (await ConvertAsync(trinket, typeof(T)));
		}

		/// <summary>
		/// Convert Trinket to StringTrinket or null if not compatible.
		/// </summary>
		/// <param name="trinket">Trinket to convert to StringTrinket</param>
		/// <returns>new StringTrinket or null if not compatible</returns>
		public static StringTrinket TryConvertToStringTrinketOrNull(this Trinket trinket)
		{
			// Only conversion failures become null; null input also yields null, so the two cases
			// look the same to the caller.
			try
			{
				return trinket.ConvertToStringTrinket();
			}
			catch (TrinketConversionException)
			{
				return null;
			}
		}

		public static StringTrinket ConvertToStringTrinket(this Trinket trinket)
		{
			// Null input returns null through the as cast instead of throwing; the same holds in
			// every ConvertTo method below.
			if (trinket == null || trinket is StringTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(StringTrinket)))
			{
				return trinket as StringTrinket;
			}
			else if (trinket is NumericTrinket numericTrinket)
			{
				return StringTrinket.Create(numericTrinket.Value.ToString());
			}
			else if (trinket is DateTimeTrinket dateTimeTrinket)
			{
				// Fractional seconds are dropped. The four-digit year prefix lets
				// CanConvert<DateTimeTrinket> accept the text again.
				return StringTrinket.Create(dateTimeTrinket.Value.ToString("yyyy-MM-dd HH:mm:ss"));
			}
			else if (trinket is BooleanTrinket booleanTrinket)
			{
				// ConvertToBooleanTrinket reads "FALSE" back as false and "TRUE" as true.
				return StringTrinket.Create(booleanTrinket.Value ? "TRUE" : "FALSE");
			}
			else
			{
				throw new TrinketConversionException(trinket, typeof(StringTrinket));
			}
		}

		public static DateTimeTrinket ConvertToDateTimeTrinket(this Trinket trinket)
		{
			if (trinket == null || trinket is DateTimeTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(DateTimeTrinket)))
			{
				return trinket as DateTimeTrinket;
			}
			else if (trinket is StringTrinket stringTrinket)
			{
				if (!DateTimeTrinket.TryParse(stringTrinket.Value, out var result))
				{
					throw new TrinketConversionException(trinket, typeof(DateTimeTrinket));
				}

				return result;
			}
			else
			{
				throw new TrinketConversionException(trinket, typeof(DateTimeTrinket));
			}
		}

		public static NumericTrinket ConvertToNumericTrinket(this Trinket trinket)
		{
			if (trinket == null || trinket is NumericTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(NumericTrinket)))
			{
				return trinket as NumericTrinket;
			}
			else if (trinket is BooleanTrinket booleanTrinket)
			{
				// true maps to 1 and false to 0.
				return NumericTrinket.Create(booleanTrinket.Value ? 1 : 0);
			}
			else if (trinket is StringTrinket stringTrinket)
			{
				// Spaces are removed first, e.g. "1 000" is parsed as "1000"; text that still
				// fails to parse throws.
				if (!NumericTrinket.TryParse(stringTrinket.Value.Replace(" ", ""), out var result))
				{
					throw new TrinketConversionException(trinket, typeof(NumericTrinket));
				}

				return result;
			}
			else
			{
				throw new TrinketConversionException(trinket, typeof(NumericTrinket));
			}
		}

		public static BooleanTrinket ConvertToBooleanTrinket(this Trinket trinket)
		{
			if (trinket == null || trinket is BooleanTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(BooleanTrinket)))
			{
				return trinket as BooleanTrinket;
			}
			else if (trinket is NumericTrinket numericTrinket)
			{
				// Any non-zero value, including negatives and fractions, gives true.
				return BooleanTrinket.Get(numericTrinket.Value != 0);
			}
			else if (trinket is StringTrinket stringTrinket)
			{
				// Only "0", empty text, and "FALSE" or "NO" in any letter case give false.
				// Everything else, e.g. "abc" or "off", gives true. The match is exact, so " no"
				// with a leading space gives true.
				return BooleanTrinket.Get(
					stringTrinket.Value != "0"
					&& stringTrinket.Value.ToUpper() != "FALSE"
					&& stringTrinket.Value.ToUpper() != "NO"
					&& !string.IsNullOrEmpty(stringTrinket.Value)
				);
			}
			else
			{
				throw new TrinketConversionException(trinket, typeof(BooleanTrinket));
			}
		}

		public static BinaryStreamTrinket ConvertToBinaryStreamTrinket(this Trinket trinket)
		{
			if (trinket == null || trinket is BinaryStreamTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(BinaryStreamTrinket)))
			{
				return trinket as BinaryStreamTrinket;
			}
			else
			{
				throw new TrinketConversionException(trinket, typeof(BinaryStreamTrinket));
			}
		}

		public static async System.Threading.Tasks.Task<TableTrinket> ConvertToTableTrinketAsync(this Trinket trinket)
		{
			if (trinket == null || trinket is TableTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(TableTrinket)))
			{
				return trinket as TableTrinket;
			}
			else
			{
				try
				{
					// The record becomes a one-row table whose columns are the record's keys.
					var trinketAsRecordTrinket = await trinket.ConvertToRecordTrinketAsync();
					return new TableTrinket(new MemoryTableTrinketDataProvider(
						new List<Dictionary<string, Trinket>>() { trinketAsRecordTrinket.ToDictionary() },
						trinketAsRecordTrinket.Keys)
					);
				}
				catch { }

				// Any failure in the record conversion is swallowed and replaced by this
				// exception, without the original as inner exception.
				throw new TrinketConversionException(trinket, typeof(TableTrinket));
			}
		}

		public static async ValueTask<RecordTrinket> ConvertToRecordTrinketAsync(this Trinket trinket)
		{
			if (trinket == null || trinket is RecordTrinket || trinket.GetType().GetTypeInfo().IsSubclassOf(typeof(RecordTrinket)))
			{
				return trinket as RecordTrinket;
			}
			else if (trinket is TableTrinket tableTrinket)
			{
				// Only the first row is read and any further rows are ignored; an empty table
				// falls through to the exception below.
				var reader = await tableTrinket.GetReader();
				if (await reader.Read()) //We will silently ignore overflow
				{
					return new RecordTrinket(tableTrinket.FieldNames.ToDictionary(
						x => x,
						x => reader[x]
					));
				}
			}

			throw new TrinketConversionException(trinket, typeof(RecordTrinket));
		}

		/// <summary>
		/// A target with no branch below, such as BinaryStreamTrinket, succeeds only through the
		/// identity check; otherwise it throws. Null input passes through as null.
		/// </summary>
		public static async ValueTask<Trinket> ConvertAsync(this Trinket trinket, Type targetType)
		{
			if (targetType == null)
			{
				throw new ArgumentNullException(nameof(targetType));
			}
			else if (trinket == null || trinket.GetType() == targetType || trinket.GetType().GetTypeInfo().IsSubclassOf(targetType))
			{
				return trinket;
			}
			else if (targetType == typeof(StringTrinket))
			{
				return ConvertToStringTrinket(trinket);
			}
			else if (targetType == typeof(DateTimeTrinket))
			{
				return ConvertToDateTimeTrinket(trinket);
			}
			else if (targetType == typeof(NumericTrinket))
			{
				return ConvertToNumericTrinket(trinket);
			}
			else if (targetType == typeof(BooleanTrinket))
			{
				return ConvertToBooleanTrinket(trinket);
			}
			else if (targetType == typeof(RecordTrinket))
			{
				return await ConvertToRecordTrinketAsync(trinket);
			}
			else if (targetType == typeof(TableTrinket))
			{
				return await ConvertToTableTrinketAsync(trinket);
			}
			else
			{
				throw new TrinketConversionException(trinket, targetType);
			}
		}
	}
}
