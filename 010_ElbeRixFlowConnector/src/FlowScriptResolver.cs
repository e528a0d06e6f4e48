/*
 * Evaluates a script string as a VariableString against named trinkets and turns the result into a
 * string, an IBinary or a list of binary streams. Each public method returns null for a null or
 * empty script. A failure during resolution, including a result of the wrong kind, is rethrown as
 * an Exception whose message quotes the script, with the cause kept as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Common;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Flow.Connector
{
	public class FlowScriptResolver
	{
		public static string ResolveToString(string script, IDictionary<string, Trinket> trinkets)
		{
			if (string.IsNullOrEmpty(script)) return null;
			try
			{
				var value = new VariableString(script).ResolveToString(trinkets);
				// An empty resolved value becomes null, so callers only have to handle one case
				// for no value.
				if (string.IsNullOrEmpty(value)) return null;

				return value;
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("Unable to resolve script: '{0}'", script), ex);
			}
		}

		public static IBinary ResolveToIBinary(string script, IEnumerable<KeyValuePair<string, Trinket>> trinkets)
		{
			if (string.IsNullOrEmpty(script)) return null;
			try
			{
				// The pairs are copied into a dictionary first, so a duplicate key throws here and
				// is then wrapped below with the script text.
				var resultValue = new VariableString(script).ResolveToTrinket(trinkets.ToDictionary(pair => pair.Key, pair => pair.Value));
				if (resultValue is IBinary) return (IBinary)resultValue;

				throw new NotSupportedException("The result should be a IBinary.");
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("Unable to resolve script: '{0}'", script), ex);
			}
		}

		public static List<BinaryStreamTrinket> ResolveToBinaryStreams(string script, IEnumerable<KeyValuePair<string, Trinket>> trinkets)
		{
			try
			{
				if (string.IsNullOrEmpty(script)) return null;

				var list = new List<BinaryStreamTrinket>();
				var resultValue = new VariableString(script).ResolveToTrinket(trinkets.ToDictionary(pair => pair.Key, pair => pair.Value));
				// A single record gives a one-item list, and a record set gives one stream per
				// record in the order it enumerates them.
				var recordTrinket = resultValue as RecordTrinket;
				if (recordTrinket != null)
				{
					list.Add(ResoleveToBinaryStream(recordTrinket));
					return list;
				}

				var recordSetTrinket = resultValue as RecordSetTrinket;
				if (recordSetTrinket != null)
				{
					foreach (var t in recordSetTrinket) list.Add(ResoleveToBinaryStream(t));
					return list;
				}

				// Any result that is neither kind is rejected here, and the catch below adds the
				// script to the message.
				throw new NotSupportedException("The result should be a RecordTrinket or RecordSetTrinket.");
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("Unable to resolve script: '{0}'", script), ex);
			}
		}

		/// <summary>
		/// Checks that the record has both a 'filename' and a 'data' field, throwing
		/// NotSupportedException if either is missing. It converts both fields and sets the file
		/// name on the converted data stream before returning it.
		/// </summary>
		private static BinaryStreamTrinket ResoleveToBinaryStream(RecordTrinket record)
		{
			if (!record.ContainsKey("filename")) throw new NotSupportedException(string.Format("There is no field '{0}' in attachment record.", "filename"));
			if (!record.ContainsKey("data")) throw new NotSupportedException(string.Format("There is no field '{0}' in attachment record.", "data"));

			var fileNameTrinket = TrinketConvert.Convert<StringTrinket>(record["filename"]);
			var dataTrinket = TrinketConvert.Convert<BinaryStreamTrinket>(record["data"]);

			dataTrinket.FileName = fileNameTrinket.ToString();
			return dataTrinket;
		}
	}
}
