/*
 * Turns raw query results into RowDto dictionaries keyed by column name. Rows come either from
 * positional object arrays matched against header entries, or from a SharedTable's own field names
 * with optional running row numbers.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.Services.Query.ModelBuilders
{
    public static class RowBuilder
    {
        private const String RowIdentifier = "rnum";

        public static List<RowDto> Build(IList<HeaderDto> header, IList<object[]> rows)
        {
            var result = new List<RowDto>(rows.Count);

            for (var i = 0; i < rows.Count; i++)
            {
                var length = rows[i].Length;
                var row = new RowDto();

                // Cells are matched to header entries by position. The loop is bounded by the
                // row's own length, so the header must hold at least as many entries as the
                // longest row.
                for (var j = 0; j < length; j++)
                {
                    row.Add(header[j].ColumnCode, rows[i][j]);
                }
                result.Add(row);
            }


            return result;
        }


        public static List<RowDto> Build(IList<HeaderDto> header, SharedTable sharedTableTrinket, Int32 startIndex = 0, Boolean addRowIdentifier = true)
        {
            var result = new List<RowDto>(sharedTableTrinket.Rows.Count);

            foreach (var record in sharedTableTrinket.Rows)
            {
                var row = new RowDto();

                for (var j = 0; j < sharedTableTrinket.FieldNames.Count; j++)
                {
                    row.Add(sharedTableTrinket.FieldNames[j], record[j]);
                }

                // rnum counts up from startIndex across records. For example, startIndex 20 with
                // three records gives 20, 21 and 22.
                if (addRowIdentifier)
                    row.Add(RowIdentifier, startIndex++);

                result.Add(row);
            }

            return result;
        }
    }
}
