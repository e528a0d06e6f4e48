using System;
using System.Collections.Generic;
using System.Diagnostics;
using ElbeRix.Connector.Data;

namespace ElbeRix.Connector.Application
{
    /// <summary>
    /// Writes the debug output of a command run (asked for with the "debug" message header) to the
    /// trace listeners, indented by nesting level.
    /// </summary>
    internal static class Debugger
    {
        public static void WriteLine(string text)
        {
            Trace.WriteLine(text);
        }

        public static void WriteDictionary(IDictionary<string, string> dictionary)
        {
            foreach (var pair in dictionary)
            {
                WriteLine(string.Format("  {0}: {1}", pair.Key, pair.Value));
            }
        }

        /// <summary>
        /// Writes a record field by field and a record set row by row, one level deeper each time;
        /// any other trinket is written as its native value.
        /// </summary>
        public static void WriteTrinket(Trinket trinket, string name, int level)
        {
            var indent = new string(' ', level * 2);
            var prefix = name == null ? indent : indent + name + ": ";

            if (trinket is RecordTrinket record)
            {
                WriteLine(prefix + "record");
                foreach (var field in record.Dictionary)
                {
                    WriteTrinket(field.Value, field.Key, level + 1);
                }
            }
            else if (trinket is RecordSetTrinket recordSet)
            {
                WriteLine(prefix + "record set");
                var row = 0;
                using (var rows = recordSet.GetEnumerator())
                {
                    while (rows.MoveNext())
                    {
                        WriteTrinket(rows.Current, "[" + row++ + "]", level + 1);
                    }
                }
            }
            else
            {
                WriteLine(prefix + (trinket == null ? "null" : trinket.ToNativeType()));
            }
        }

        /// <summary>
        /// Writes the exception and then its inner exceptions, one level deeper each.
        /// </summary>
        public static void WriteException(Exception exception, int level)
        {
            var indent = new string(' ', level * 2);
            WriteLine(indent + exception.GetType().FullName + ": " + exception.Message);
            WriteLine(indent + exception.StackTrace);

            if (exception.InnerException != null)
            {
                WriteException(exception.InnerException, level + 1);
            }
        }
    }
}
