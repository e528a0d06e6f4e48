using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public static class TrinketConvert
	{
		/// <summary>
		/// Evaluates whether the conversion specified is legal.
		/// </summary>
		/// <typeparam name="T">The desired output type.</typeparam>
		public static bool CanConvert<T>(this Trinket trinket) where T : Trinket
		{
			// Identity and subclass matches are accepted here, though string, numeric and boolean
			// pairs decide on their own rules below.
			if (typeof(T) == trinket.GetType())
				return true;
			if (typeof(T) == typeof(StringTrinket))
				return (trinket is NumericTrinket) || (trinket is BooleanTrinket) || (trinket is DateTimeTrinket);
			if (typeof(T) == typeof(DateTimeTrinket))
			{
				var trinketAsString = trinket as StringTrinket;
				// Only the leading yyyy-MM-dd shape is checked, so "2020-13-45" passes this test
				// while the actual parse in Convert can still throw.
				return (trinketAsString != null) && Regex.IsMatch(trinketAsString.Value, @"^\d{4}-\d{2}-\d{2}");
			}
			if (typeof(T) == typeof(NumericTrinket))
			{
				if (trinket is BooleanTrinket)
					return true;
				if (trinket is StringTrinket)
				{
					NumericTrinket dummy;
					// Runs the same parse Convert uses, so a true result here means the
					// string-to-number conversion succeeds.
					return NumericTrinket.TryParse(((StringTrinket)trinket).Value, out dummy);
				}
			}

			if (typeof(T) == typeof(BooleanTrinket))
				return trinket is NumericTrinket || trinket is StringTrinket;

			return false;
		}

		/// <summary>
		/// Convert the <see cref="Trinket"/> instance into an instance of its sibling of the given type.
		/// </summary>
		/// <typeparam name="T">The desired output type.</typeparam>
		public static bool TryConvert<T>(this Trinket trinket, out T value) where T : Trinket
		{
			// Only conversion failures become a false result; any other exception from Convert
			// still propagates to the caller.
			try
			{
				value = trinket.Convert<T>();
				return true;
			}
			catch (TrinketConversionException)
			{
				value = null;
				return false;
			}
		}

		/// <summary>
		/// Convert the <see cref="Trinket"/> instance into an instance of its sibling of the given type.
		/// </summary>
		/// <typeparam name="T">The desired output type.</typeparam>
		public static T TryConvertOrNull<T>(this Trinket trinket) where T : Trinket
		{
			T result;
			return TryConvert<T>(trinket, out result) ? result : null;
		}

		/// <summary>
		/// Convert the <see cref="Trinket"/> instance into an instance of its sibling of the given type.
		/// </summary>
		/// <typeparam name="T">The desired output type.</typeparam>
		public static T Convert<T>(this Trinket trinket) where T : Trinket
		{
			return (T)trinket.Convert(typeof(T));
		}

		/// <summary>
		/// Convert the <see cref="Trinket"/> instance into an instance of its sibling of the given type.
		/// </summary>
		public static Trinket Convert(this Trinket trinket, Type targetType)
		{
			// The exception is built before the null test but thrown only when targetType is null.
			var argumentException = new ArgumentNullException("targetType");
			if (targetType == null)
				throw argumentException;

			// A null trinket converts to null for any target type rather than throwing.
			if (trinket == null)
				return null;
			if (trinket.GetType() == targetType || trinket.GetType().GetTypeInfo().IsSubclassOf(targetType))
				return trinket;

			// Handle numeric casts.
			if (targetType == typeof(StringTrinket))
			{
				var numericTrinket = trinket as NumericTrinket;
				if (numericTrinket != null)
					return new StringTrinket(numericTrinket.Value.ToString());

				var dateTimeTrinket = trinket as DateTimeTrinket;
				if (dateTimeTrinket != null)
					return new StringTrinket(dateTimeTrinket.Value.ToString("yyyy-MM-dd HH:mm:ss"));

				var booleanTrinket = trinket as BooleanTrinket;
				if (booleanTrinket != null)
					return new StringTrinket(booleanTrinket.Value ? "TRUE" : "FALSE");
			}

			if (targetType == typeof(DateTimeTrinket))
			{
				var stringTrinket = trinket as StringTrinket;
				if (stringTrinket != null)
				{
					DateTimeTrinket result;
					if (!DateTimeTrinket.TryParse(stringTrinket.Value, out result))
						throw new TrinketConversionException(trinket, targetType);
					return result;
				}
			}

			if (targetType == typeof(NumericTrinket))
			{
				var booleanTrinket = trinket as BooleanTrinket;
				if (booleanTrinket != null)
					return new NumericTrinket(booleanTrinket.Value ? 1 : 0);

				var stringTrinket = trinket as StringTrinket;
				if (stringTrinket != null)
				{
					NumericTrinket result;
					if (!NumericTrinket.TryParse(stringTrinket.Value, out result))
						throw new TrinketConversionException(trinket, targetType);
					return result;
				}
			}

			if (targetType == typeof(BooleanTrinket))
			{
				var numericTrinket = trinket as NumericTrinket;
				if (numericTrinket != null)
					return BooleanTrinket.Get(numericTrinket.Value != 0 || !numericTrinket.Value.HasValue);

				var stringTrinket = trinket as StringTrinket;
				if (stringTrinket != null)
					return BooleanTrinket.Get(stringTrinket.Value != "0" && stringTrinket.Value.ToUpper() != "FALSE"
						&& stringTrinket.Value.ToUpper() != "NO" && !string.IsNullOrEmpty(stringTrinket.Value));
			}

			// Handle tables.
			if (targetType == typeof(RecordTrinket))
			{
				var tableTrinket = trinket as TableTrinket;
				if (tableTrinket != null)
				{
					// Only the first row is taken; a table with no rows falls through to the
					// conversion exception.
					var reader = tableTrinket.GetReader();
					if (reader.Read())
						return new RecordTrinket(tableTrinket.FieldNames.ToDictionary(x => x, x => reader[x]));
				}
			}

			if (targetType == typeof(TableTrinket))
			{
				// The blanket catch turns any failure of the record step into the
				// TrinketConversionException thrown below.
				try
				{
					var recordTrinket = trinket.Convert<RecordTrinket>();
					// The resulting table has exactly one row, built from the record's fields,
					// with those fields as its columns.
					return new TableTrinket(new MemoryTableTrinketDataProvider(new List<Dictionary<string, Trinket>> { recordTrinket.ToDictionary() }, recordTrinket.Keys));
				}
				catch { }
			}

			throw new TrinketConversionException(trinket, targetType);
		}
	}
}
