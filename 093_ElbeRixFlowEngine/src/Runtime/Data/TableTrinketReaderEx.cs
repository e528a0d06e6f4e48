/*
 * Extension methods that turn a table reader's current row into a record or a scope, or stream its
 * rows, one column's values, or the treasures found in each value as async sequences. Each
 * streaming method calls Read until it returns false, so it consumes the reader's shared cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
  public static class TableTrinketReaderEx
  {
    public static RecordTrinket ToRecordTrinket(this ITableTrinketRecord reader, IEnumerable<string> fieldNames)
    {
      // Field names pair with reader columns by position, so the first name takes column 0; a
      // repeated name makes ToDictionary throw.
      return new RecordTrinket(
        fieldNames
          .Select((f,i) => new {Field = f, Index =  i})
          .ToDictionary(x => x.Field, x => reader[x.Index])
      );
    }

    public static ITrinketSpace ToRowTrinketSpace(this ITableTrinketReader reader, IEnumerable<string> fieldNames, ITrinketSpace parentScope)
    {
      return new TableReaderTrinketSpace(reader, fieldNames, parentScope);
    }
    
    public static async IAsyncEnumerable<IEnumerable<Trinket>> ToRowEnumerable(this ITableTrinketReader reader)
    {
      // ToList copies the current row before the next Read moves the cursor.
      while(await reader.Read())
        yield return reader.Trinkets.ToList();
    }
    
    public static async IAsyncEnumerable<RecordTrinket> ToRecordTrinkets(
      this ITableTrinketReader reader,
      IEnumerable<string> fieldNames)
    {
      while(await reader.Read())
        yield return reader.ToRecordTrinket(fieldNames);
    }
    
    public static async IAsyncEnumerable<Trinket> GetColumn(
      this ITableTrinketReader reader, 
      string columnName)
    {
      while(await reader.Read())
        yield return reader[columnName];
    }
    
    public static async IAsyncEnumerable<Treasure> FindTreasures(
      this ITableTrinketReader reader)
    {
      // Rows are taken in order, and each row's values are searched left to right.
      await foreach(var row in reader.ToRowEnumerable())
        await foreach(
            var t1 in row.ToAsyncEnumerable().SelectMany(t => t.FindTreasures())
          )
          yield return t1;
    }
  }
}
