/*
 * Reader that presents each inner row through a per-field runtime configuration. For a field in
 * VariableMapping mode it reads the inner record's field whose name is the mapping expression with
 * braces trimmed, so "{Customer}" reads "Customer". In Constant mode it converts the configured
 * value through DLLConverter, using the value's runtime type. Any other mode yields an empty
 * string trinket. Row advancing and disposal go to the inner reader, which this reader therefore
 * owns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.ApiConnector
{
  class ApiConnectorTableTrinketReader : ITableTrinketReader
  {
    private readonly ITableTrinketReader innerReader;
    private readonly Dictionary<string, RuntimeConfiguration> mappings;
    private readonly ITreasurer treasurer;
    private readonly ITableTrinketFactory tableFactory;

    public ApiConnectorTableTrinketReader(ITableTrinketReader innerReader, Dictionary<string, RuntimeConfiguration> mappings,
      ITreasurer treasurer, ITableTrinketFactory tableFactory)
    {
      this.innerReader = innerReader;
      this.mappings = mappings;
      this.treasurer = treasurer;
      this.tableFactory = tableFactory;
    }

    Trinket ITableTrinketRecord.this[string fieldName]
    {
      get
      {
        // A field name absent from the mappings throws KeyNotFoundException from the dictionary
        // lookup.
        switch (mappings[fieldName].Mode)
        {
          case RuntimeMode.VariableMapping:
            // Trim removes every leading and trailing brace, so "{{Name}}" also becomes "Name".
            return ((ITableTrinketRecord)innerReader)[mappings[fieldName].MappingExpression.Trim('{', '}')];

          case RuntimeMode.Constant:
            return DLLConverter.ConvertToTrinket(mappings[fieldName].Value.GetType(), mappings[fieldName].Value, treasurer, tableFactory);

          default:
            return StringTrinket.Create("");
        }
      }
    }

    /// <summary>
    /// Positional access bypasses the mappings and reads the inner record's column at that index.
    /// </summary>
    Trinket ITableTrinketRecord.this[int index]
    {
      get
      {
        Debugger.Break();
        return ((ITableTrinketRecord)innerReader)[index];
      }
    }

    /// <summary>
    /// Yields one trinket per mapping entry, in dictionary order, using the same three-way rule as
    /// the name indexer.
    /// </summary>
    public IEnumerable<Trinket> Trinkets
    {
      get
      {
        foreach (var item in mappings)
        {
          if (item.Value.Mode == RuntimeMode.VariableMapping)
          {
            yield return ((ITableTrinketRecord)innerReader)[item.Value.MappingExpression.Trim('{', '}')];
          }
          else if (item.Value.Mode == RuntimeMode.Constant)
          {
            yield return DLLConverter.ConvertToTrinket(item.Value.Value.GetType(), item.Value.Value, treasurer, tableFactory);
          }
          else
          {
            yield return StringTrinket.Create("");
          }
        }
      }
    }

    public void Dispose()
    {
      innerReader.Dispose();
    }

    public ValueTask<bool> Read()
    {
      return innerReader.Read();
    }
  }
}
