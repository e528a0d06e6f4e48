/*
 * Maps a .NET value, such as a data table cell, to the matching simple trinket, and stores byte
 * arrays as files through the storage service.
 */
using System;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow;

namespace ElbeRix.Flow.Connector
{
	public class ObjectToTrinketConverter
	{
		public static SimpleTrinket ConvertToTrinket(object dotNetValueObject, IStorageService storageService)
		{
			// The numeric types become decimals, so an int 5 gives a NumericTrinket of 5. A NaN
			// double skips this branch and is rejected further down.
			if (dotNetValueObject is decimal || dotNetValueObject is float || dotNetValueObject is int || dotNetValueObject is long || (dotNetValueObject is double && !double.IsNaN((double)dotNetValueObject)))
				return new NumericTrinket { Value = Convert.ToDecimal(dotNetValueObject) };

			if (dotNetValueObject is Guid) return new StringTrinket { Value = ((Guid)dotNetValueObject).ToString() };
			if (dotNetValueObject is string) return new StringTrinket { Value = (string)dotNetValueObject };
			if (dotNetValueObject is bool) return new BooleanTrinket { Value = (bool)dotNetValueObject };
			if (dotNetValueObject is DateTime) return new DateTimeTrinket { Value = (DateTime)dotNetValueObject };
			// Null and DBNull both become a string trinket holding an empty string.
			if (dotNetValueObject is DBNull || dotNetValueObject == null) return new StringTrinket { Value = string.Empty };

			if (dotNetValueObject is byte[])
			{
				var array = dotNetValueObject as byte[];
				// A new GUID names each stored file, so every byte array gets its own file.
				var objectName = Guid.NewGuid().ToString();

				using (var fileStream = storageService.CreateFile(objectName))
					fileStream.Write(array, 0, array.Length);

				return storageService.CreateBinaryStreamTrinket(objectName);
			}

			if (dotNetValueObject is double && double.IsNaN((double)dotNetValueObject))
				throw new SimpleTrinket.SimpleValueIsNaNException();

			// Any other type, such as char or short, is refused.
			throw new ArgumentException($"Unknown simple type '{dotNetValueObject.GetType().Name}'.");
		}
	}
}
