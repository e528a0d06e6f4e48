/*
 * Extension methods that reshape an ITableTrinketReader or a single record into records keyed by
 * field name, a trinket space, lazy row or index sequences, or the treasures reachable from every
 * cell. The sequence methods call Read themselves, so they advance the caller's reader and do
 * nothing until they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public static class TableTrinketReaderEx
    {
        public static RecordTrinket ToRecordTrinket(this ITableTrinketRecord reader,
            IEnumerable<string> fieldNames)
        {
            // Pairs each field name with its position, so the i-th name maps to column i;
            // duplicate names make ToDictionary throw.
            return new RecordTrinket(fieldNames
                .Select((f, i) => new { Field = f, Index = i })
                .ToDictionary(x => x.Field, x => reader[x.Index]));
        }

        public static ITrinketSpace ToRowTrinketSpace(this ITableTrinketReader reader,
            IEnumerable<string> fieldNames, ITrinketSpace parentScope)
        {
            return new TableReaderTrinketSpace(reader, fieldNames, parentScope);
        }

		/// <summary>
		/// Yields 0, 1, 2, … once per row advanced; the values are only positions, and the row data
		/// must be read off the reader itself.
		/// </summary>
		public static IEnumerable<int> ToIndexEnumerable(this ITableTrinketReader reader)
		{
			var index = 0;
			while (reader.Read())
				yield return index++;

		}

		public static IEnumerable<IEnumerable<Trinket>> ToRowEnumerable(this ITableTrinketReader reader)
        {
            // ToArray copies the current row's trinkets before the next Read moves the reader on.
            while (reader.Read())
                yield return reader.Trinkets.ToArray();
        }

        public static IEnumerable<RecordTrinket> ToRecordTrinkets(this ITableTrinketReader reader,
            IEnumerable<string> fieldNames)
        {
            while (reader.Read())
                yield return reader.ToRecordTrinket(fieldNames);
        }

        /// <summary>
        /// Flattens every cell of every row and gathers the treasures each cell reports.
        /// </summary>
        public static IEnumerable<Treasure> FindTreasures(this ITableTrinketReader reader)
        {
            return reader.ToRowEnumerable()
                .SelectMany(r => r)
                .SelectMany(t => t.FindTreasures());
        }
    }
}
