/*
 * Builds and holds one grid row: a cell array with one slot per column, plus row state, selection,
 * style and extra record fields. The three factories (from a source row, new, from saved strings)
 * differ only in the function that supplies each column's raw string and in the starting state.
 * All of them go through Create, which fills cells in write order and then resolves the row style
 * and each written cell's color against the row values chained to the outer trinket space.
 * SaveValues writes the layout that CreateFromSaved reads back. Edits come in through BecomeDirty
 * and CascadeUpdate, and ToRecordTrinket turns the row into a record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class GridRow : IEnumerable
    {
        #region member variables

        /// <summary>
        /// Shared with the row trinket space; its ordinals are the indexes into cells, which is
        /// sized from its count.
        /// </summary>
        private readonly GridColumnCollection columns;
        private readonly ITrinketSpace outerTrinkets;
        /// <summary>
        /// Record fields carried with the row but not shown as cells; a null argument becomes
        /// RecordTrinket.Empty, so this is not null after construction.
        /// </summary>
        private readonly RecordTrinket extras;
        /// <summary>
        /// May be null, in which case Create and UpdateRowStyle leave Style unchanged.
        /// </summary>
        private readonly TemplateString rowColorTemplate;
        /// <summary>
        /// Indexed by column ordinal. Only ordinals listed in the write order passed to Create get
        /// a cell; any others stay null.
        /// </summary>
        private readonly GridCell[] cells;

        #endregion

        #region construction

        public class RowStyle
        {
            public bool IsSelected { get; set; }
            public bool IsHeader { get; set; }
            public string Color { get; set; }
        }

        /// <summary>
        /// The constructor is private, so rows come only from the static factories below. It only
        /// allocates an empty cell array sized to the column count.
        /// </summary>
        private GridRow(GridColumnCollection columns, ITrinketSpace outerTrinkets, Guid identifier, RecordTrinket extras, TemplateString rowColorTemplate)
        {
            Identifier = identifier;
            this.cells = new GridCell[columns.Count];
            this.columns = columns;
            this.outerTrinkets = outerTrinkets;
            this.extras = extras ?? RecordTrinket.Empty;
            this.rowColorTemplate = rowColorTemplate;
        }

        public bool IsSelected { get; private set; }
        public int Height { get; set; }
        public GridRowState State { get; internal set; }
        public string Style { get; set; }
        public RecordTrinket Extras => extras;

        /// <summary>
        /// True only when every cell is read-only, so one editable cell makes the row editable;
        /// with zero columns All yields true.
        /// </summary>
        public bool IsReadOnly
        {
            get { return cells.All(c => c.IsReadOnly); }
        }

        public GridCell[] Cells
        {
            get { return cells; }
        }

        public bool IsHeader { get; set; }

        internal void SetSelection(bool selected)
        {
            IsSelected = selected;
        }

        /// <summary>
        /// Each column takes its value from its source column in sourceRowSpace. The input column's
        /// default is resolved against the outer space only when that yields null, so a non-null
        /// source string is kept as is. The row starts Unchanged with a fresh identifier and keeps
        /// the source record as its extras.
        /// </summary>
        public static ValueTask<GridRow> CreateFromSource(
            ITrinketSpace sourceRowSpace,
            ITrinketSpace outerTrinkets,
            IReadOnlyList<int> writeOrder,
            GridColumnCollection columns,
            TemplateString rowColorTemplate,
            RecordTrinket record)
        {
            return Create(
                outerTrinkets: outerTrinkets,
                writeOrder: writeOrder,
                columns: columns,
                sourceFunc: async i =>
                {
                    var sourceValue = await GetSourceValueOrNull(sourceRowSpace, columns, i);

                    // there is no source value, so check if there's a defaultvalue available
                    if (sourceValue == null)
                    {
                        sourceValue = await GetDefaultValueOrNull(outerTrinkets, columns, i);
                    }

                    return sourceValue;
                },
                state: GridRowState.Unchanged,
                identifier: Guid.NewGuid(),
                extras: record,
                rowColorTemplate: rowColorTemplate
            );
        }

        /// <summary>
        /// Same as the overload below, with a freshly generated row identifier.
        /// </summary>
        public static ValueTask<GridRow> CreateNew(
            ITrinketSpace outerTrinkets,
            IReadOnlyList<int> writeOrder,
            GridColumnCollection columns,
            TemplateString rowColorTemplate)
        {
            return CreateNew(outerTrinkets, writeOrder, columns, rowColorTemplate, Guid.NewGuid());
        }

        /// <summary>
        /// A user-added row: each column gets its default value, or null where there is none. The
        /// state is Added and the extras become RecordTrinket.Empty.
        /// </summary>
        public static ValueTask<GridRow> CreateNew(
            ITrinketSpace outerTrinkets,
            IReadOnlyList<int> writeOrder,
            GridColumnCollection columns,
            TemplateString rowColorTemplate,
            Guid rowId)
        {
            return Create(
                outerTrinkets: outerTrinkets,
                writeOrder: writeOrder,
                columns: columns,
                sourceFunc: i => GetDefaultValueOrNull(
                            outerTrinkets,
                            columns: columns,
                            index: i),
                state: GridRowState.Added,
                identifier: rowId,
                extras: null,
                rowColorTemplate: rowColorTemplate
            );
        }

        /// <summary>
        /// Reads the list written by SaveValues: the writable column values first, then the short
        /// Guid, then the state name. A column is matched by its position in writableIndices; for
        /// example, with writableIndices [0, 2, 5], column 2 reads rowData[1] and column 3 gets
        /// null.
        /// </summary>
        internal static ValueTask<GridRow> CreateFromSaved(
            List<string> rowData,
            IReadOnlyList<int> writeOrder,
            IList<int> writableIndices,
            GridColumnCollection columns,
            ITrinketSpace outerTrinkets,
            IReadOnlyDictionary<Guid, RecordTrinket> extras,
            TemplateString rowColorTemplate)
        {
            var id = rowData[rowData.Count - 2].ParseShortGuid();
            // Enum.Parse throws if the stored text is not a GridRowState name.
            var state = (GridRowState)Enum.Parse(typeof(GridRowState), rowData[rowData.Count - 1]);

            // Extras are looked up by the saved row id; a row with no entry gets
            // RecordTrinket.Empty.
            var hasExtras = extras.TryGetValue(id, out var e);

            return Create(
                outerTrinkets: outerTrinkets,
                writeOrder: writeOrder,
                columns: columns,
                sourceFunc: i =>
                {
                    var index = writableIndices.IndexOf(i);
                    if (index == -1)
                    {
                        return new ValueTask<string>((string)null);
                    }
                    else
                    {
                        return new ValueTask<string>(rowData[index]);
                    }
                },
                state: state,
                identifier: id,
                extras: hasExtras ? e : RecordTrinket.Empty,
                rowColorTemplate: rowColorTemplate
            );
        }

        /// <summary>
        /// Produces one string per writable column in column order, then the short id, then the
        /// state name. This puts the id second to last and the state last, where CreateFromSaved
        /// reads them.
        /// </summary>
        internal List<string> SaveValues()
        {
            return columns
                .OfType<IWritableColumn>()
                .Select(c => c.SaveValue(Identifier))
                .And(Identifier.ToShortGuid())
                .And(State.ToString())
                .ToList();
        }

        /// <summary>
        /// Returns null when the template has no source column, or when the resolved value cannot
        /// be turned into a string trinket.
        /// </summary>
        private static async ValueTask<string> GetSourceValueOrNull(ITrinketSpace sourceRowSpace, GridColumnCollection columns, int index)
        {
            if (columns[index].Template is ICanHaveASourceColumn readable && readable.SourceColumnOrNull != null)
            {
                return TrinketConvert
                    .TryConvertToStringTrinketOrNull(
                        await readable.SourceColumnOrNull.ResolveTrinket(sourceRowSpace)
                    )?.Value;
            }
            return null;
        }

        /// <summary>
        /// Only input column templates carry a default; any other template, or one with no default,
        /// yields null.
        /// </summary>
        private static async ValueTask<string> GetDefaultValueOrNull(ITrinketSpace outerSpace, GridColumnCollection columns, int index)
        {
            if (columns[index].Template is InputColumnTemplate input && input.DefaultValue != null)
            {
                return await input.DefaultValue.ResolveToString(outerSpace);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Cells are created one by one in writeOrder. Each cell gets the row trinket space, which
        /// reads from this same row, so a cell can see the values of cells created before it.
        /// </summary>
        private static async ValueTask<GridRow> Create(
            ITrinketSpace outerTrinkets,
            IReadOnlyCollection<int> writeOrder,
            GridColumnCollection columns,
            Func<int, ValueTask<string>> sourceFunc,
            GridRowState state,
            Guid identifier,
            RecordTrinket extras,
            TemplateString rowColorTemplate)
        {
            var row = new GridRow(columns, outerTrinkets, identifier, extras, rowColorTemplate);

            // The space reads the row on every lookup, so cells placed later in the loop are
            // visible through it.
            var trinketSpace = row.CreateRowTrinketSpace();

            // ensure set early before creation of cells to allow for
            // IsReadOnly calculation to be accurate
            row.State = state;

            foreach (var index in writeOrder)
            {
                var sourceValueOrNull = await sourceFunc(index);
                row[index] = await columns[index].CreateCell(row, sourceValueOrNull, trinketSpace);

                if (index == writeOrder.Count - 1) // Is last writable column
                {
                    row[index].IsLastRow = true;
                }
            }

            // Style and cell colors are resolved only after the loop, so their templates can refer
            // to any cell created above.
            var chained = new ChainedTrinketSpace(trinketSpace, outerTrinkets);

            if (rowColorTemplate != null)
            {
                row.Style = (await rowColorTemplate.ResolveToString(chained)).Trim();
            }

            foreach (var idx in writeOrder)
            {
                var cellTemplate = columns[idx].CellColorTemplate;
                // A column with no color template uses an empty template, so every written cell
                // still gets CellColor assigned.
                if (cellTemplate == null)
                {
                    cellTemplate = TemplateString.Empty;
                }

                row[idx].CellColor = (await cellTemplate.ResolveToString(chained)).Trim();
            }

            return row;
        }

        /// <summary>
        /// Create trinketspace that wraps the row trinketspace and chains it to the outer trinketspace
        /// </summary>
        /// <returns>An implementation what allows resolving trinkets bases from the actual row</returns>
        protected ITrinketSpace CreateRowTrinketSpace()
        {
            return new ChainedTrinketSpace(new GridRowTrinketSpace(this, columns), outerTrinkets);
        }

        #endregion

        #region individual row

        /// <summary>
        /// Recomputes Style with the template given when the row was created.
        /// </summary>
        public Task UpdateRowStyle()
        {
            return UpdateRowStyle(rowColorTemplate);        
        }

        /// <summary>
        /// Re-resolves the row style from the current cell values, for use after edits; a null
        /// template leaves Style as it was.
        /// </summary>
        public async Task UpdateRowStyle(TemplateString rowColor)
        {
            ITrinketSpace trinkets = CreateRowTrinketSpace();
            var chained = new ChainedTrinketSpace(trinkets, outerTrinkets);

            if (rowColor != null)
            {
                Style = (await rowColor.ResolveToString(chained)).Trim();
            }
        }

        /// <summary>
        /// Unchanged and Changed both become Changed. Added and Removed are kept, so an edited new
        /// row is still reported as Added.
        /// </summary>
        internal void BecomeDirty()
        {
            // ignore when this is a deleted row
            if (State == GridRowState.Removed)
                return;

            // do not override the status as 'Changed' if it is 'Added'
            if (State != GridRowState.Added)
                State = GridRowState.Changed;
        }

        /// <summary>
        /// Recalculates, for this row only (addressed by Identifier), every dependent column that
        /// lists the seed cell's column among its dependencies. A dependent whose dependencies are
        /// not all filled is reset instead; for example, a column depending on A and B is reset
        /// when A changes while B is empty. Afterwards every cell color is recomputed, since any of
        /// them may read the changed value.
        /// </summary>
        internal async Task CascadeUpdate(GridCell seed)
        {
            // ignore if a cell from another row is calling CascadeUpdate
            if (!cells.Contains(seed))
                return;

            var columnIdentity = seed.Column.Template.Identity;
            var columnsToRecalculate = columns
                .OfType<IDependentColumn>()
                .Where(c => c.DependencyColumnIdentities.Contains(columnIdentity));

            var trinkets = CreateRowTrinketSpace();

            foreach (var col in columnsToRecalculate)
            {
                if (CanCalculateValue(col))
                    await col.Recalculate(trinkets, Identifier);
                else
                    await col.Reset(Identifier);
            }

            // update cell colors            
            foreach (var cell in cells)
            {
                // A column without a color template gets string.Empty here.
                cell.CellColor = cell.Column.CellColorTemplate != null ? (await cell.Column.CellColorTemplate.ResolveToString(trinkets)).Trim() : string.Empty;
            }
        }

        /// <summary>
        /// True only when every dependency column has a value in this row; with no dependencies at
        /// all, All yields true.
        /// </summary>
        internal bool CanCalculateValue(IDependentColumn col)
        {
            return col.DependencyColumnIdentities.All(o => this[o].HasValue);
        }

        #endregion

        #region saving

        public Guid Identifier { get; private set; }

        /// <summary>
        /// Positional access by column ordinal; only internal code can replace a cell through this
        /// indexer.
        /// </summary>
        public GridCell this[int column]
        {
            get { return cells[column]; }
            internal set { cells[column] = value; }
        }
        /// <summary>
        /// Looks up the ordinal from the column identity on each access. Unlike the int indexer,
        /// its setter is public.
        /// </summary>
        public GridCell this[Guid columnIdentity]
        {
            get => this.cells[columns.GetOrdinal(columnIdentity)];
            set => this.cells[columns.GetOrdinal(columnIdentity)] = value;
        }
        /// <summary>
        /// Values are read by position from this row's cells, but the names come from
        /// columnCollection. That collection therefore needs the same order as the row's columns,
        /// and no more columns than the row has cells. forOutput is passed on to every cell.
        /// </summary>
        public async Task<RecordTrinket> ToRecordTrinket(GridColumnCollection columnCollection, bool forOutput, GridItemTemplate gridItemTemplate)
        {
            Dictionary<string, Trinket> dict = new Dictionary<string, Trinket>();
            for (int i = 0; i < columnCollection.Count; i++)
            {
                // Dictionary.Add throws if two columns share an output name. An extras key that
                // matches one is skipped. RowState and IsSelected use the indexer, so they
                // overwrite such keys.
                dict.Add(columnCollection[i].OutputName, await this[i].ToTrinket(forOutput));
            }

            // Add extras
            foreach (var key in Extras.Keys)
            {
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, Extras[key]);
                }
            }

            // Add rowstate and isselected fields
            if (gridItemTemplate.UseChangeTracking)
            {       
                dict["RowState"] = StringTrinket.Create(State.ToString());
            }
            if (gridItemTemplate.IsSelectable)
            {
                dict["IsSelected"] = BooleanTrinket.Get(IsSelected);
            }
        
            return new RecordTrinket(dict, true);
        }

        /// <summary>
        /// Enumerates the cell array in column order, including any slot left null.
        /// </summary>
        public IEnumerator<GridCell> GetEnumerator()
        {
            return cells.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// True when each listed cell has a value; an empty array yields true, and an index outside
        /// the column range throws.
        /// </summary>
        public bool IsAcceptable(int[] cellIndexes)
        {
            foreach(int index in cellIndexes)
            {
                if(!cells[index].HasValue)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
