using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Client.Glossary;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Values;

/// <summary>
/// Reads tables stored with the legacy data provider format as sequences of record values.
/// </summary>
internal sealed class LegacyTableJsonReader
{
    private const string MemoryProviderTypeName = "MemoryTableTrinketDataProvider";
    private const string MemoryProviderFullTypeName = "ElbeRix.Flow.Engine.Runtime.Data.MemoryTableTrinketDataProvider";
    private const string TreasureProviderTypeName = "TreasureTableTrinketDataProvider";
    private const string TreasureProviderFullTypeName = "ElbeRix.Flow.Engine.Runtime.Data.TreasureTableTrinketDataProvider";
    private const string SegmentTypeName = "TableSegment";
    private const string SegmentFullTypeName = "ElbeRix.Flow.Engine.Runtime.Data.TableSegment";
    private const string RowTypeName = "TrinketRow";
    private const string RowFullTypeName = "ElbeRix.Flow.Engine.Runtime.Data.TrinketRow";
    private const int TableVersion = 1;
    private const string ProviderName = "p";
    private const int MemoryProviderVersion = 1;
    private const string MemoryProviderRowsName = "r";
    private const string MemoryProviderFieldNamesName = "f";
    private const int TreasureProviderVersion = 1;
    private const string TreasureProviderTreasuresName = "t";
    private const string TreasureProviderCardinalityName = "c";
    private const string TreasureProviderPageSizeName = "p";
    private const string TreasureProviderFieldNamesName = "f";
    private const string SegmentRowsName = "rows";
    private const string RowCellsName = "c";

    private readonly IJsonReader _reader;
    private readonly IJsonTokenReader _tokens;
    private readonly PackingContext _context;
    private readonly ValueTrinketJsonReader _values;

    internal LegacyTableJsonReader(IJsonReader reader, PackingContext context, ValueTrinketJsonReader values)
    {
        _reader = reader;
        _tokens = reader.Tokens;
        _context = context;
        _values = values;
    }

    /// <summary>
    /// Reads the version tag and the provider object, then returns every row as one sequence of
    /// records. Both the short and the full type names are accepted for each provider.
    /// </summary>
    internal async ValueTask<Value> ReadTableBody()
    {
        _reader.AssertVersionTag(TableVersion);
        _tokens.ReadPropertyName(ProviderName);
        if (!_tokens.ReadStartObjectOrNull())
            throw new FormatException("A stored table is missing its data provider.");

        var providerType = _reader.ReadTypeField();
        IReadOnlyList<Value> rows;
        switch (providerType)
        {
            case MemoryProviderTypeName:
            case MemoryProviderFullTypeName:
                rows = await ReadMemoryProviderRows();
                break;
            case TreasureProviderTypeName:
            case TreasureProviderFullTypeName:
                rows = await ReadTreasureProviderRows();
                break;
            default:
                throw new NotSupportedException($"A stored table cannot be read from the data provider: {providerType}");
        }
        // Closes the provider object, so each branch must leave the reader just after its last
        // property.
        _tokens.ReadEndObject();
        return ValueFactory.Instance.Sequence(rows);
    }

    private async ValueTask<IReadOnlyList<Value>> ReadMemoryProviderRows()
    {
        _reader.AssertVersionTag(MemoryProviderVersion);
        // Field names are read before the rows because each row needs them to map its cells to
        // names.
        var fieldNames = RequireFieldNames(_reader.ReadManyStrings(MemoryProviderFieldNamesName));
        _tokens.ReadPropertyName(MemoryProviderRowsName);

        var rows = new List<Value>();
        if (!_tokens.ReadStartArrayOrNull())
            throw new FormatException("A stored memory table is missing its rows.");
        // Each row object is read and closed in turn, so an empty rows array gives an empty table.
        while (_tokens.ReadStartObjectOrEndArray())
        {
            rows.Add(await ReadRow(_values, _tokens, fieldNames));
            _tokens.ReadEndObject();
        }
        return rows;
    }

    /// <summary>
    /// Rows are kept in stored pages. Every page except the last must hold exactly the page size,
    /// and the last may hold fewer. For example, a cardinality of 250 with a page size of 100 means
    /// pages of 100, 100 and 50 rows.
    /// </summary>
    private async ValueTask<IReadOnlyList<Value>> ReadTreasureProviderRows()
    {
        _reader.AssertVersionTag(TreasureProviderVersion);
        var treasures = ReadTreasures();
        var cardinalityText = _reader.ReadStringProperty(TreasureProviderCardinalityName);
        // The cardinality is stored as text and parsed with the invariant culture, so the result
        // does not depend on the machine's locale. Zero is allowed, but negative values are
        // rejected.
        if (!int.TryParse(cardinalityText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var cardinality) || cardinality < 0)
            throw new FormatException($"A stored table has an invalid cardinality: {cardinalityText}");
        var pageSizeText = _reader.ReadStringProperty(TreasureProviderPageSizeName);
        // A page size of zero or less is rejected, because the per-page row checks below compare
        // against it.
        if (!int.TryParse(pageSizeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var pageSize) || pageSize <= 0)
            throw new FormatException($"A stored table has an invalid page size: {pageSizeText}");
        var fieldNames = RequireFieldNames(_reader.ReadManyStrings(TreasureProviderFieldNamesName));
        var treasurer = _context.Peek<ITreasurer>();
        // The declared cardinality is also the list capacity, which is why it was checked for a
        // negative value above.
        var rows = new List<Value>(cardinality);
        // The loop stops as soon as the declared row count is reached. Any later pages are never
        // opened, so their sizes are never checked.
        for (var segmentIndex = 0; segmentIndex < treasures.Count && rows.Count < cardinality; segmentIndex++)
        {
#if NETFRAMEWORK
            using var stream = await treasurer.OpenTreasure(treasures[segmentIndex]); // .NET Framework's Stream has no DisposeAsync
#else
            await using var stream = await treasurer.OpenTreasure(treasures[segmentIndex]);
#endif
            var segmentRowCount = await PackedDocument.Read(
                stream,
                Encoding.UTF8,
                _context,
                (typeName, reader, context) => ReadSegment(typeName, reader, context, fieldNames, rows, cardinality));
            // The size checks run only on pages that were actually read. The checks use the page's
            // full row count, not just the rows it added.
            if (segmentIndex < treasures.Count - 1 && segmentRowCount != pageSize)
                throw new FormatException("A stored table segment does not contain the configured page size.");
            if (segmentIndex == treasures.Count - 1 && segmentRowCount > pageSize)
                throw new FormatException("The last stored table segment exceeds the configured page size.");
        }
        // Finding fewer rows than declared is an error. Extra rows were already dropped in
        // ReadSegment, so finding more cannot reach this point.
        if (rows.Count != cardinality)
            throw new FormatException($"A stored table declared {cardinality} rows but contained {rows.Count}.");
        return rows;
    }

    /// <summary>
    /// A null treasures array gives an empty list. The cardinality check later then only passes if
    /// the declared count is zero.
    /// </summary>
    private List<Treasure> ReadTreasures()
    {
        _tokens.ReadPropertyName(TreasureProviderTreasuresName);
        var treasures = new List<Treasure>();
        if (!_tokens.ReadStartArrayOrNull())
            return treasures;
        while (_tokens.ReadStartObjectOrEndArray())
        {
            var identity = _reader.ReadStringProperty("identity");
            // Guid.Parse throws on an identity that is not a valid GUID, which stops the load.
            treasures.Add(new Treasure(new TreasureId(Guid.Parse(identity))));
            _tokens.ReadEndObject();
        }
        return treasures;
    }

    /// <summary>
    /// Returns the number of rows in the page, counting every row even after the table is full.
    /// Rows are appended to the shared list only while it holds fewer than the cardinality.
    /// </summary>
    private static async ValueTask<int> ReadSegment(
        string typeName,
        IJsonReader reader,
        PackingContext context,
        IReadOnlyList<string> fieldNames,
        List<Value> rows,
        int cardinality)
    {
        if (typeName is not SegmentTypeName and not SegmentFullTypeName)
            throw new NotSupportedException($"A stored table segment cannot be read from the type: {typeName}");
        var tokens = reader.Tokens;
        // A separate value reader is made per page because each page is read through its own JSON
        // reader and packing context.
        var values = new ValueTrinketJsonReader(reader, context);
        tokens.ReadPropertyName(SegmentRowsName);
        if (!tokens.ReadStartArrayOrNull())
            throw new FormatException("A stored table segment is missing its rows.");
        var segmentRowCount = 0;
        while (tokens.ReadStartObjectOrEndArray())
        {
            var rowTypeName = reader.ReadTypeField();
            if (rowTypeName is not RowTypeName and not RowFullTypeName)
                throw new NotSupportedException($"A stored table row cannot be read from the type: {rowTypeName}");
            var row = await ReadRow(values, tokens, fieldNames);
            tokens.ReadEndObject();
            segmentRowCount++;
            // Rows past the cardinality are still read in full, so the page's count stays accurate
            // for the page size check.
            if (rows.Count < cardinality)
                rows.Add(row);
        }
        return segmentRowCount;
    }

    /// <summary>
    /// Maps cells to field names by position. Cells beyond the field names are read and discarded.
    /// Fewer cells than field names is an error.
    /// </summary>
    private static async ValueTask<Value> ReadRow(
        ValueTrinketJsonReader values,
        IJsonTokenReader tokens,
        IReadOnlyList<string> fieldNames)
    {
        tokens.ReadPropertyName(RowCellsName);
        var record = new Dictionary<string, Value>(fieldNames.Count);
        if (!tokens.ReadStartArrayOrNull())
            throw new FormatException("A stored table row is missing its cells.");
        var cell = 0;
        while (tokens.ReadStartObjectOrEndArray())
        {
            var value = await values.ReadValueBody();
            tokens.ReadEndObject();
            // Extra cells must still be read, so the token stream stays aligned for the next row.
            if (cell < fieldNames.Count)
                record[fieldNames[cell]] = value;
            cell++;
        }
        if (cell < fieldNames.Count)
            throw new FormatException($"A stored table row has {cell} cells but requires at least {fieldNames.Count}.");
        return ValueFactory.Instance.Record(record);
    }

    /// <summary>
    /// Rejects a missing list of field names, or any name that appears twice when compared
    /// ordinally. A repeated name would make two cells write the same record key.
    /// </summary>
    private static IReadOnlyList<string> RequireFieldNames(IReadOnlyList<string>? fieldNames)
    {
        if (fieldNames == null)
            throw new FormatException("A stored table is missing its field names.");
        var knownNames = new HashSet<string>(StringComparer.Ordinal);
        // HashSet.Add returns false for a name already seen, so the first repeat is the one
        // reported.
        foreach (var fieldName in fieldNames.Where(fieldName => !knownNames.Add(fieldName)))
            throw new FormatException($"A stored table contains the field name more than once: {fieldName}");
        return fieldNames;
    }
}
