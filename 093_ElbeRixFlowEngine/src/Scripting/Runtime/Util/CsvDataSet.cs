using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    /// <summary>
    /// Represents the result of parsing data in CSV format.
    /// </summary>
    public class CsvDataSet
    {
        private readonly List<string> columns;
        private readonly List<string> upperColumns;
        private readonly List<string[]> data;

        /// <summary>
        /// Creates a new instance of this class, with the specified columns.
        /// </summary>
        /// <param name="columns">The expected columns in the data set.</param>
        public CsvDataSet(IEnumerable<string> columns)
        {
            this.columns = columns.ToList();
            // Kept in the same order as columns, so an index found here addresses the matching
            // value in a row.
            this.upperColumns = columns.Select(c => c.ToUpper()).ToList();
            this.data = new List<string[]>();
        }

        /// <summary>
        /// Adds a new record with the specified values.
        /// </summary>
        /// <param name="values">The values to build the record.</param>
        public void AppendRecord(IEnumerable<string> values)
        {
            // Copied into a new array, so Parse can clear and reuse its field list for the next
            // record.
            data.Add(values.ToArray());
        }

        /// <summary>
        /// Gets the columns of the dataset.
        /// </summary>
        public IEnumerable<string> Columns => columns;

        /// <summary>
        /// Gets the rows of the dataset.
        /// </summary>
        public IEnumerable<IEnumerable<string>> Rows => data.ToList().Cast<IEnumerable<string>>();

        /// <summary>
        /// Gets the item with the specified row
        /// </summary>
        /// <param name="row">The row of the item.</param>
        public IEnumerable<string> this[int row] => data[row];

        /// <summary>
        /// Gets the item with the specified row and column
        /// </summary>
        /// <param name="row">The row of the item.</param>
        /// <param name="col">The column of the item.</param>
        public string this[int row, int col] => data[row][col];

        /// <summary>
        /// Gets the item with the specified row and column name
        /// </summary>
        /// <param name="row">The row of the item.</param>
        /// <param name="columnName">The column of the item - can be case-insensitive</param>
        public string this[int row, string columnName] => data[row][upperColumns.IndexOf(columnName.ToUpper())];

        /// <summary>
        /// Gets the number of rows in this dataset.
        /// </summary>
        public int RowCount => data.Count;
    }

    /// <summary>
    /// Parses delimited text whose first line is the header. Every line break form counts as one
    /// break, and fields may be wrapped in double quotes.
    /// </summary>
    public class CsvReader
    {
        private readonly char delimiter;
        /// <summary>
        /// NormalizeLinebreaks rewrites every break to this character, so parsing only ever tests
        /// for '\r'.
        /// </summary>
        private readonly char linebreak = '\r';

        public CsvReader(char delimiter)
        {
            this.delimiter = delimiter;
        }
        public CsvDataSet Parse(string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                throw new ArgumentException("Argument 'data' must not be null or empty");
            }

            // Two-character pairs come first in the pattern, so "a\r\nb" becomes "a\rb", one break
            // rather than two.
            data = NormalizeLinebreaks(data);

            TextParser parser = new TextParser(data);
            List<string> columns = new List<string>();

            while (!parser.IsPastEof() && parser.Peek() != linebreak)
            {
                // Header names are trimmed; data fields keep their spaces.
                columns.Add(ParseNextField(parser, this.delimiter).Trim());

                // A delimiter just before the line break is skipped and the loop ends, so "a,b,"
                // yields two columns, not three.
                if (parser.Peek() == this.delimiter)
                    parser.MoveAhead();
            }

            if (!columns.Any())
            {
                throw new ArgumentException("The CSV data contains no fields.");
            }

            // Steps over the line break that ends the header.
            parser.MoveAhead();

            CsvDataSet result = new CsvDataSet(columns);

            List<string> fields = new List<string>(columns.Count);
            while (!parser.IsPastEof() && !(parser.Peek() == linebreak && parser.IsPastEof(1)))
            {
                fields.Clear();

                // A record is exactly as many fields as the header has. Each MoveAhead steps over
                // the one delimiter or line break after a field, so line breaks do not decide
                // where records end.
                for (int i = 0; i < columns.Count; i++)
                {
                    fields.Add(ParseNextField(parser, this.delimiter));
                    parser.MoveAhead();
                }
                result.AppendRecord(fields);
            }

            return result;
        }

        private string ParseNextField(TextParser parser, char delimiter)
        {
            StringBuilder field = new StringBuilder();

            bool isQuotedField = false;

            if (parser.Peek() == '"')
            {
                isQuotedField = true;
                parser.MoveAhead();
            }

            while (true)
            {
                // Tested before the closing-quote check, so "" inside a quoted field gives one
                // quote instead of ending the field.
                if (parser.Peek() == '"' && parser.Peek(1) == '"')
                {
                    field.Append('"');
                    parser.MoveAhead(2);
                    continue;
                }

                // A quote closes a quoted field only when a delimiter, line break or end of input
                // follows; that delimiter is left for the caller.
                if (isQuotedField && parser.Peek() == '"' && IsAtRecordDelimiter(parser, 1, delimiter))
                {
                    parser.MoveAhead(1);
                    return field.ToString();
                }

                // Any other lone quote, as in a"b or "a"b, is rejected.
                if (parser.Peek() == '"')
                {
                    throw new ArgumentException("Invalid CSV data");
                }

                // Quoted fields skip this test, so they may hold delimiters and line breaks.
                if (!isQuotedField && IsAtRecordDelimiter(parser, 0, delimiter))
                {
                    return field.ToString();
                }

                // End of input inside a quoted field that was never closed is an error.
                if (parser.IsPastEof())
                {
                    throw new ArgumentException("Invalid CSV data");
                }

                field.Append(parser.Peek());
                parser.MoveAhead();
            }
        }

        private bool IsAtRecordDelimiter(TextParser parser, int ahead, char delimiter)
        {
            var next = parser.Peek(ahead);
            // End of input counts as a field end.
            return next == delimiter || next == linebreak || parser.IsPastEof(ahead);
        }

        private static string NormalizeLinebreaks(string input)
        {
            return lineBreakNormalizer.Replace(input, "\r");
        }

        static System.Text.RegularExpressions.Regex lineBreakNormalizer = new System.Text.RegularExpressions.Regex(@"\r\n|\n\r|\n|\r");
    }
}
