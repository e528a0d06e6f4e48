/*
 * Parses delimited text into a CsvDataSet whose column names come from the first line. Parse first
 * rewrites every line-break form to a single '\r' and reads header fields until that break. It
 * then reads records of exactly as many fields as there are headers and appends each to the
 * result. ParseNextField reads one plain or double-quoted field, and IsAtRecordDelimiter decides
 * where a field ends. Malformed quoting, or data with no header fields, raises ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ElbeRix.Workflow.Scripting.Runtime.Util
{
    internal class CsvReader
    {
        /// <summary>
        /// This must match the replacement text in NormalizeLinebreaks, because every field-end
        /// check compares against this one character.
        /// </summary>
        private readonly char linebreak = '\r';
        private readonly char delimiter;
        /// <summary>
        /// The pairs "\r\n" and "\n\r" come before the single characters so each pair becomes one
        /// break, not two: "a\r\nb" becomes "a\rb".
        /// </summary>
        private static Regex lineBreakNormalizer =
               new Regex(@"\r\n|\n\r|\n|\r", RegexOptions.Compiled);
        public CsvReader(char delimiter)
        {
            this.delimiter = delimiter;
        }

        public CsvDataSet Parse(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException("Argument 'data' must not be null or empty");
            }

            data = NormalizeLinebreaks(data);
            var parser = new TextParser(data);
            var headers = new List<string>();

            // Data that starts with a line break yields no headers and is rejected below.
            while (!parser.IsPastEof(0) && parser.Peek() != linebreak)
            {
                headers.Add(ParseNextField(parser, delimiter));

                // This skips the delimiter between header fields. A line break is not skipped
                // here; it ends the loop instead.
                if (parser.Peek() == delimiter)
                {
                    parser.MoveAhead();
                }
            }

            if (!headers.Any())
            {
                throw new ArgumentException("The CSV data contains no fields.");
            }

            // This steps over the break that ends the header line.
            parser.MoveAhead();

            var result = new CsvDataSet(headers);
            var fields = new List<string>(headers.Count);

            while (!parser.IsPastEof(0))
            {
                fields.Clear();

                // Each field is followed by a delimiter, a break or the end, and MoveAhead skips
                // that one character. So "a,b\r1,2\r3,4" yields the records [1,2] and [3,4].
                for (int index = 0; index < headers.Count; index++)
                {
                    fields.Add(ParseNextField(parser, delimiter));
                    parser.MoveAhead();
                }

                result.AppendRecord(fields);
            }

            return result;
        }

        private string ParseNextField(TextParser parser, char delimiter)
        {
            var sb = new StringBuilder();
            var recordHasQuotedFields = false;

            // A field counts as quoted only when its first character is a quote.
            if (parser.Peek() == '"')
            {
                recordHasQuotedFields = true;
                parser.MoveAhead();
            }

            while (true)
            {
                // A doubled quote is an escaped quote in both modes: "x""y" reads as x"y.
                if (parser.Peek() == '"' && parser.Peek(1) == '"')
                {
                    sb.Append('"');
                    parser.MoveAhead(2);
                    continue;
                }

                // In a quoted field, a quote closes the field only when a delimiter, a break or
                // the end follows it. The quote is consumed and the terminator is left for the
                // caller.
                if (recordHasQuotedFields && parser.Peek() == '"' && IsAtRecordDelimiter(parser, 1, delimiter))
                {
                    parser.MoveAhead(1);
                    return sb.ToString();
                }

                // Any other single quote is rejected, such as a quote inside an unquoted field or
                // a quote followed by text.
                if (parser.Peek() == '"')
                {
                    throw new ArgumentException("Invalid CSV data");
                }

                if (!recordHasQuotedFields && IsAtRecordDelimiter(parser, 0, delimiter))
                {
                    return sb.ToString();
                }

                // Only a quoted field can reach this, since for unquoted fields the end of data
                // already counts as a delimiter. It means the closing quote is missing.
                if (parser.IsPastEof(0))
                {
                    throw new ArgumentException("Invalid CSV data");
                }

                sb.Append(parser.Peek());
                parser.MoveAhead();
            }
        }

        private bool IsAtRecordDelimiter(TextParser parser, int ahead, char delimiter)
        {
            var c = parser.Peek(ahead);
            // End of data counts as a field end, so the last field needs no trailing break.
            return (c == delimiter || c == linebreak || parser.IsPastEof(ahead));
        }

        private static string NormalizeLinebreaks(string input)
        {
            return lineBreakNormalizer.Replace(input, "\r");
        }
    }
}
