/*
 * Wraps a table data provider as a workflow value that exposes field names, readers and row
 * lookups, and can be packed. When the provider supports random access, rows are read from it
 * directly. Otherwise a new reader is opened, read up to the wanted rows and then disposed.
 * Selected rows are copied into an in-memory provider. A provider that cannot pack itself is also
 * copied into memory before packing.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Collections;
using System.Threading.Tasks;

using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Engine.Runtime.Data.Packed;

using ElbeRix.Framework.Util;

using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TableTrinket : Trinket, ICanBePacked
    {
        readonly ITableTrinketDataProvider provider;

        public ITableTrinketDataProvider Provider { get { return provider; } }

        /// <summary>
        /// Gives a table with the given columns and no rows, backed by an in-memory provider.
        /// </summary>
        public static TableTrinket Empty(IEnumerable<string> fieldNames)
        {
            return new TableTrinket(new MemoryTableTrinketDataProvider(fieldNames, Enumerable.Empty<IEnumerable<Trinket>>()));
        }

        public static TableTrinket Empty()
        {
            return Empty(Enumerable.Empty<string>());
        }

        public override T Accept<T>(ITrinketVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override async ValueTask<WorkflowVariable> ToVariable(string name)
        {
            // With at least one row, the column types come from the first record; otherwise only
            // the field names are known.
            if (await provider.GetCardinality() > 0)
            {
                // The first record becomes a complex variable under the temporary name "_", and
                // its members become the table's typed columns.
                return new TableVariable(name, (await (await GetRecord(0)).ToVariable("_")).AsComplex().ComplexContents);
            }
            return new TableVariable(name, FieldNames);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return provider.FindTreasures();
        }

        public override WorkflowVariable.VariableType VariableType { get { return WorkflowVariable.VariableType.Table; } }

        public TableTrinket(ITableTrinketDataProvider provider)
        {
            Arg.ThrowIfNull(provider, "provider");
            this.provider = provider;
        }

        /// <summary>
        /// Shares the other table's provider instead of copying rows, so both tables read the same
        /// data.
        /// </summary>
        public TableTrinket(TableTrinket inputRecordSet) : this(inputRecordSet.Provider) { }

        public override bool QuacksLike(WorkflowVariable variable)
        {
            // Each member name of the variable must be a field here, but extra fields are allowed.
            // A table variable with no members matches any table.
            return variable is TableVariable && (variable as TableVariable).Members.All(m => FieldNames.Contains(m.Key));
        }

        public IEnumerable<string> FieldNames { get { return provider.FieldNames; } }

        public ValueTask<ITableTrinketReader> GetReader()
        {
            return provider.GetReader();
        }

        /// <summary>
        /// Without random access the whole table is scanned once and the selected rows are copied
        /// into memory before the reader closes.
        /// </summary>
        public async ValueTask<TableTrinket> GetRecords(IEnumerable<int> indices)
        {
            IEnumerable<IEnumerable<Trinket>> records = null;

            if (provider.SupportsRandomAccess())
            {
                // Rows are fetched in the order the indices are given, and each lookup is awaited
                // before the next one starts.
                records = await indices.ToAsyncEnumerable().SelectAwait(i => Provider.TrinketsAt(i)).ToArrayAsync();
            }
            else {
                // The array is built inside the using block, so every selected row is read before
                // the reader is disposed.
                using (var reader = await provider.GetReader())
                    records = await reader.ToRowEnumerable().ElementsAtAsync(indices).ToArrayAsync();
            }

            return new TableTrinket(new MemoryTableTrinketDataProvider(FieldNames, records));
        }

        public async ValueTask<RecordTrinket> GetRecord(int index)
        {
            if (provider.SupportsRandomAccess())
                return new RecordTrinket(FieldNames, await provider.TrinketsAt(index));

            // Each call opens a new reader and reads from the first row, so index 3 first passes
            // three rows.
            using (var reader = await provider.GetReader())
                return new RecordTrinket(FieldNames, await reader.ToRowEnumerable().ElementAtAsync(index));
        }

        public override object ToNativeType()
        {
            // Returns a fixed marker string instead of any row data.
            return "<table data>";
        }

        public override int CompareTo(object obj)
        {
            // Tables are equal only by reference; any other object compares as greater, never
            // less.
            return this == obj ? 0 : 1;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // A provider that cannot pack itself is first copied into memory, so packing such a
            // table reads every row.
            var packable = provider as ICanBePacked ?? BlockableTask.Run(async () => await MemoryTableTrinketDataProvider.FromReader(await provider.GetReader(), FieldNames)).GetAwaiter().GetResult();
            // The context packs the provider, whether it is the original or the in-memory copy.
            // The packed constructor later unpacks it as an ITableTrinketDataProvider.
            return new PackedTableTrinket { DataProvider = packingContext.Pack(packable) };
        }

        public TableTrinket(PackedTableTrinket packed, PackingContext packingContext) : this(packingContext.Unpack<ITableTrinketDataProvider>(packed.DataProvider)) { }
    }
}
