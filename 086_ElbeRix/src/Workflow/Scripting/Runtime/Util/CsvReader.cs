/*
 * Parses delimited text into a CsvDataSet. Line breaks are first unified to a single carriage
 * return, the first line gives the column names, and each later row takes exactly as many values
 * as there are columns. Fields may be wrapped in double quotes, a doubled quote stands for one
 * quote character, and malformed quoting raises ArgumentException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ElbeRix.Workflow.Scripting.Runtime.Util
{
	internal class CsvReader
	{
		/// <summary>
		/// Pairs are listed before single characters, so CRLF and LFCR each become one '\r', not
		/// two.
		/// </summary>
		private static Regex lineBreakNormalizer = new Regex(@"\r\n|\n\r|\n|\r", RegexOptions.Compiled);

		private readonly char delimiter;
		private readonly char linebreak = '\r';

		public CsvReader(char delimiter)
		{
			this.delimiter = delimiter;
		}

		public CsvDataSet Parse(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				throw new System.ArgumentException("Argument 'data' must not be null or empty");
			}

			data = NormalizeLinebreaks(data);

			var parser = new TextParser(data);
			var fields = new List<string>();

			// Read header
			while (!parser.IsPastEof() && parser.Peek() != linebreak)
			{
				fields.Add(ParseNextField(parser, delimiter));
				if (parser.Peek() == delimiter)
				{
					parser.MoveAhead();
				}
			}

			if (!fields.Any())
			{
				throw new System.ArgumentException("The CSV data contains no fields.");
			}

			// Steps over the line break that ends the header.
			parser.MoveAhead();

			// Read values
			var result = new CsvDataSet(fields);
			var row = new List<string>(fields.Count);
			while (!parser.IsPastEof())
			{
				// Read a row
				row.Clear();
				// Each row reads fields.Count values regardless of where line breaks fall, and
				// MoveAhead steps over the delimiter or break that ended each field.
				for (int i = 0; i < fields.Count; i++)
				{
					row.Add(ParseNextField(parser, delimiter));
					parser.MoveAhead();
				}

				result.AppendRecord(row);
			}

			return result;
		}

		private string ParseNextField(TextParser parser, char delimiter)
		{
			var result = new StringBuilder();

			bool quote = false;
			if (parser.Peek() == '"')
			{
				quote = true;
				parser.MoveAhead();
			}

			// A quote closes a quoted field only when a delimiter, a line break or the end of
			// input follows it, and any other lone quote is rejected.
			while (true)
			{
				if (parser.Peek() == '"' && parser.Peek(1) == '"')
				{
					// Escaped quote
					result.Append('"');
					parser.MoveAhead(2);
				}
				else if (quote && parser.Peek() == '"' && IsAtRecordDelimiter(parser, 1, delimiter))
				{
					// Closing quote
					parser.MoveAhead();
					return result.ToString();
				}
				else if (parser.Peek() == '"')
				{
					throw new System.ArgumentException("Invalid CSV data");
				}
				else if (!quote && IsAtRecordDelimiter(parser, 0, delimiter))
				{
					// Record delimiter
					return result.ToString();
				}
				else if (parser.IsPastEof())
				{
					throw new System.ArgumentException("Invalid CSV data");
				}
				else
				{
					// Normal char
					result.Append(parser.Peek());
					parser.MoveAhead();
				}
			}
		}

		private bool IsAtRecordDelimiter(TextParser parser, int ahead, char delimiter)
		{
			var ch = parser.Peek(ahead);

			return ch == delimiter || ch == linebreak || parser.IsPastEof(ahead);
		}

		private static string NormalizeLinebreaks(string input)
		{
			return lineBreakNormalizer.Replace(input, "\r");
		}
	}
}
