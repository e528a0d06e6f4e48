/*
 * Parses delimited text into a CsvDataSet. Every line-break form is first mapped to '\r'. The
 * first line is then read as column names, and each later record is read field by field.
 * ParseNextField handles quoted fields and doubled quotes, and IsAtRecordDelimiter decides where a
 * field or a closing quote ends. Empty input, a header without fields and malformed quoting raise
 * ArgumentException.
 */
namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    public class CsvReader
    {
        private readonly char delimiter;
        private readonly char linebreak = '\r';

        /// <summary>
        /// The pairs are tried before the single characters, so '\r\n' and '\n\r' each become one
        /// break rather than two.
        /// </summary>
        private static Regex lineBreakNormalizer = new Regex(@"\r\n|\n\r|\n|\r");

        public CsvReader(char delimiter)
        {
            this.delimiter = delimiter;
        }

        public CsvDataSet Parse(string data)
        {
            if (string.IsNullOrEmpty(data))
                throw new ArgumentException("Argument 'data' must not be null or empty");

            data = NormalizeLinebreaks(data);

            TextParser parser = new TextParser(data);

            List<string> columns = new List<string>();
            // The delimiter after each header field is skipped here. The loop stops on the line
            // break, which the MoveAhead below steps over.
            while (!parser.IsPastEof(0) && parser.Peek() != linebreak)
            {
                columns.Add(ParseNextField(parser, delimiter));
                if (parser.Peek() == delimiter)
                    parser.MoveAhead();
            }

            if (!columns.Any())
                throw new ArgumentException("The CSV data contains no fields.");

            parser.MoveAhead();

            CsvDataSet dataSet = new CsvDataSet(columns);

            var row = new List<string>(columns.Count);
            // Fields are read by count, not by line: each record takes exactly as many fields as
            // the header has. For 'a,b\r1,2' the header is [a, b]. The row reads '1', steps over
            // ',', reads '2' up to the end, and steps once more, and then the loop ends.
            while (!parser.IsPastEof(0))
            {
                row.Clear();

                for (int i = 0; i < columns.Count; ++i)
                {
                    row.Add(ParseNextField(parser, delimiter));
                    // Steps over the delimiter or line break that ended the field, since
                    // ParseNextField leaves it unconsumed.
                    parser.MoveAhead();
                }

                dataSet.AppendRecord(row);
            }

            return dataSet;
        }

        private string ParseNextField(TextParser parser, char delimiter)
        {
            StringBuilder builder = new StringBuilder();

            bool inString = false;

            if (parser.Peek() == '"')
            {
                inString = true;
                parser.MoveAhead();
            }

            while (true)
            {
                // Looking at an escaped double-quote
                if (parser.Peek() == '"' && parser.Peek(1) == '"')
                {
                    builder.Append('"');
                    parser.MoveAhead(2);

                    continue;
                }

                // Looking at the final double-quote and next character is a column or row delimiter
                if (inString && parser.Peek() == '"' && IsAtRecordDelimiter(parser, 1, delimiter))
                {
                    parser.MoveAhead(1);
                    return builder.ToString();
                }

                // Looking at a double-quote which doesn't refer to the above two cases... which is invalid
                if (parser.Peek() == '"')
                {
                    throw new ArgumentException("Invalid CSV data");
                }

                // Last field but no quotes.
                if (!inString && IsAtRecordDelimiter(parser, 0, delimiter))
                {
                    return builder.ToString();
                }

                // Reached the end of the data inside an unterminated quoted field
                if (parser.IsPastEof(0))
                {
                    throw new ArgumentException("Invalid CSV data");
                }

                // Else, just keep on truckin'
                builder.Append(parser.Peek());
                parser.MoveAhead();
            }
        }

        private bool IsAtRecordDelimiter(TextParser parser, int ahead, char delimiter)
        {
            char c = parser.Peek(ahead);
            return (c == delimiter || c == linebreak || parser.IsPastEof(ahead));
        }

        private static string NormalizeLinebreaks(string input)
        {
            return lineBreakNormalizer.Replace(input, "\r");
        }
    }
}
