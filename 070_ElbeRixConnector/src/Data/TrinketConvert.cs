using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using ElbeRix.Connector.Contracts;
using System.Text.RegularExpressions;

namespace ElbeRix.Connector.Data
{
	/// <summary>
	/// This class encapsulates the method CanConvert which tests whether
	/// a particular Trinket can be coerced into another form less specific
	/// Trinket type.
	/// <para>
	/// The Trinket static method Convert() can also be used to convert a specifically
	/// typed Trinket into a desired new type.
	/// </para>
	/// </summary>
	public static class TrinketConvert
	{
		/// <summary>
		/// Only an exact type match passes the first test, so a subclass asked for its base type
		/// falls through to the rules below.
		/// </summary>
		public static bool CanConvert<T>(this Trinket trinket) where T : Trinket
		{
			// Always allow when we are converting into the inputted trinket, even if it is not
			// specifically defined below this.
			if (typeof (T) == trinket.GetType())
			{
				return true;
			}
			// Convert to a string from other simple trinket types.
			else if (typeof(T) == typeof(StringTrinket))
			{
				// Binary streams count as convertible because Convert turns them into base64 text.
				return trinket is NumericTrinket ||
						trinket is BooleanTrinket ||
						trinket is DateTimeTrinket ||
					    trinket is BufferedBinaryStreamTrinket;
			}
			else if (typeof(T) == typeof(DateTimeTrinket))
			{
				// Only from Strings for datetime.
				if (trinket is StringTrinket)
				{
					// Do a basic calendar format based regex first at least to ensure this is 
					// 100% the width of the input with the correct format.
					return Regex.IsMatch((trinket as StringTrinket).Value ?? string.Empty, @"^\d{4}-\d{2}-\d{2}");
				}

				// Only the leading yyyy-MM-dd is checked, so "2020-01-01junk" passes here yet can
				// still fail in Convert.
				return false;
			}
			else if (typeof(T) == typeof(NumericTrinket))
			{

				//  Booleans and strings can convert to a numeric, with the string needing to be
				// wholly numeric.
				return trinket is BooleanTrinket ||
					    trinket is StringTrinket && (trinket as StringTrinket).Value.All(c => char.IsNumber(c) || c == '.' || c == ',');
			}
			else if (typeof(T) == typeof(BooleanTrinket))
			{
				//  Numerics and strings can convert to a boolean.
				return trinket is NumericTrinket || trinket is StringTrinket;
			}
			else
			{
				return false;
			}
		}

		public static T Convert<T>(this Trinket trinket) where T : Trinket
		{
			// The cast fails if Convert returns a different subclass, as when
			// Convert<BinaryStreamTrinket> receives a BufferedBinaryStreamTrinket.
			return (T)Convert(trinket, typeof(T));
		}

		/// <summary>
		/// Converts this Trinket into an equivalent representation of itself in a different form.
		/// If the conversion could not be made, a TrinketConversionException is thrown.
		/// </summary>
		/// <param name="trinket">The Trinket to convert.</param>
		/// <param name="type">The type of Trinket to convert into.</param>
		public static Trinket Convert(this Trinket trinket, Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// The most nothing can be is nothing
			if (trinket == null)
			{
				// A null trinket converts to null for every target type.
				return trinket;
			}

			// Same types so we don't do anything
			if (type.IsInstanceOfType(trinket))
			{
				// IsInstanceOfType also accepts subclasses, so a derived trinket is returned as
				// is.
				return trinket;	
			}

			if (type == typeof(StringTrinket))
			{
				if (trinket is NumericTrinket)
				{
					// The decimal is formatted with the current culture, so the separator depends
					// on the machine.
					return new StringTrinket((trinket as NumericTrinket).Value.ToString());
				}
				if (trinket is DateTimeTrinket)
				{
					// Seconds precision only; milliseconds are dropped, so the string does not
					// round-trip exactly.
					return new StringTrinket((trinket as DateTimeTrinket).Value.ToString("yyyy-MM-dd HH:mm:ss"));	
				}
				if (trinket is BooleanTrinket)
				{
					return new StringTrinket((trinket as BooleanTrinket).Value ? "TRUE" : "FALSE");
				}
				if (trinket is BufferedBinaryStreamTrinket)
				{
					return new StringTrinket((trinket as BufferedBinaryStreamTrinket).DataBase64);
				}
			}
			else if (type == typeof(DateTimeTrinket) && trinket is StringTrinket)
			{
				DateTimeTrinket dateTrinket;
				if (!DateTimeTrinket.TryParse((trinket as StringTrinket).Value, out dateTrinket))
				{
					throw new TrinketConversionException(trinket, type);
				}

				return dateTrinket;
			}
			else if (type == typeof(NumericTrinket))
			{
				if (trinket is BooleanTrinket)
				{
					// true becomes 1 and false becomes 0.
					return new NumericTrinket((trinket as BooleanTrinket).Value ? 1 : 0);
				}
				if (trinket is StringTrinket)
				{
					NumericTrinket numeric;
					if (!NumericTrinket.TryParse((trinket as StringTrinket).Value, out numeric))
					{
						throw new TrinketConversionException(trinket, type);
					}

					return numeric;
				}
			}
			else if (type == typeof(BooleanTrinket))
			{
				if (trinket is NumericTrinket)
				{
					return new BooleanTrinket((trinket as NumericTrinket).Value != 0);
				}
				if (trinket is StringTrinket)
				{
					StringTrinket str = trinket as StringTrinket;
					// "0", "false", "no" (any case) and empty give false; any other text, such as
					// "off", gives true.
					return new BooleanTrinket(!(string.IsNullOrEmpty(str.Value) || str.Value == "0" || str.Value.ToUpper () == "FALSE" || str.Value.ToUpper() == "NO"));
				}
			}
			else if (type == typeof(BinaryStreamTrinket) || type == typeof(BufferedBinaryStreamTrinket))
			{
				// If this is a string see if it is some data coded as binary converted into base 64.
				if (trinket is StringTrinket)
				{
					// Text that is not valid base64 throws FormatException here rather than a
					// conversion exception.
					return new BufferedBinaryStreamTrinket(System.Convert.FromBase64String((trinket as StringTrinket).Value));
				}

				// Optionally if this is a record trinket representing all of the metadata of a file then 
				// use the underling marshalled stream.
				//
				// So we should be able to Convert a record trinket to a binary stream trinket without having instanciate the Data stream
				// if it only has Filename, Mimetype and Data fields (the filename and mminetype fields are optionally;
				// only Data is required)

				try
				{
					// Any failure inside this block is swallowed so the general conversion
					// exception below is thrown instead.
					RecordTrinket record = trinket.Convert<RecordTrinket>();

					if (record.ContainsKey("data"))
					{
						// Attempt to convert the data to an attachment.
						// Note: We do not write back the modified binary stream to the Data key here, so it remains as
						// the original type.
						var data = record["data"].Convert<BinaryStreamTrinket>();
						if (type.IsInstanceOfType(data)) return data;
					}
				}
				catch {}
			}
			else if (type == typeof(RecordTrinket))
			{
				// A record set trinket is really just a series of record trinkets, so convert it by just taking the first 
				// result out of it.
				if (trinket is RecordSetTrinket)
				{
					var recordSet = (RecordSetTrinket)trinket;
					var reader = recordSet.GetReader();
					if (reader.Read())
					{
						// Only the first row is kept; an empty record set falls through to the
						// conversion exception.
						return new RecordTrinket(recordSet.Contract.FieldNames.ToDictionary<string, string, Trinket>(x => x, x => reader[x]));
					}
				}

				// A data stream is really just a fancy record trinket.
				if (trinket is BinaryStreamTrinket || trinket is BufferedBinaryStreamTrinket)
				{
					// The cast fails if a BufferedBinaryStreamTrinket does not derive from
					// BinaryStreamTrinket.
					var b = (BinaryStreamTrinket)trinket;

					// The stream is opened only to read its Length for the size field.
					using (var stream = b.GetStream())
					{
						return new RecordTrinket(new Dictionary<string, Trinket>()
							{
								{"data", b},
								{"filename", new StringTrinket(b.FileName ?? Guid.NewGuid().ToString() + ".JPG") },
								{"mimeType", new StringTrinket()},
								{"size", new NumericTrinket(stream.Length)},
							}
						);
					}
				}
			}
			else if (type == typeof(RecordSetTrinket))
			{
				// A record is represented as a record set with a single row.
				try
				{
					// A record set converted this way round keeps only its first row.
					RecordTrinket recordTrinket = trinket.Convert<RecordTrinket>();

					return new RecordSetTrinket(
						new RecordSetContract(recordTrinket.Keys),
						new RecordSetTrinket.SerializableRecordSetTrinketProvider (new List<Dictionary<string, Trinket>>() {
																recordTrinket.Dictionary.ToDictionary(x => x.Key, x => x.Value)
															}, recordTrinket.Keys)
					);
				}
				catch {}
			}

			throw new TrinketConversionException(trinket, type);
		}
	}
	
	/// <summary>
	/// Represents an error that occured converting one trinket type to another.
	/// </summary>
	public class TrinketConversionException : Exception
	{		
		public TrinketConversionException(Trinket source, Type destinationType)
			: base(string.Format("Could not convert {0} to {1}.", 
				                 	(source != null ? source.GetType().Name : "null").ToLower().Replace ("trinket", ""),
				                 	(destinationType != null ? destinationType.Name : "null").ToLower().Replace("trinket", "")))
		{
			this.Source = source;
			this.DestinationType = destinationType;
		}
		
		public TrinketConversionException(Trinket source, Type destinationType, Exception innerException)
			: base(string.Format("Could not convert {0} to {1}.", 
				                 (source != null ? source.GetType().Name : "null").ToLower().Replace ("trinket", ""),
				                 (destinationType != null ? destinationType.Name : "null").ToLower().Replace("trinket", "")), innerException)
		{
			this.Source = source;
			this.DestinationType = destinationType;
		}
		
		/// <summary>
		/// This field simply stores the source Trinket the conversion originated from.
		/// </summary>
		public new Trinket Source { get; set; }
		
		/// <summary>
		/// This field simply stores the destination Type of the intended conversion.
		/// </summary>
		public Type DestinationType { get; set; }
	}
}
