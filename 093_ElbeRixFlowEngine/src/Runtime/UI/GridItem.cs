/*
 * Represents a grid input item made of typed columns and rows. It turns the rows into a table
 * trinket for output, checks value-list cells before accepting output, and on reload merges the
 * user's edits from the grid it replaces. It can also be saved and restored through JSON
 * (ReadFromJson into a container, then Create) or through a packed container, and the two paths
 * hold the same data. The outerTrinkets space is shared with every row created or restored here,
 * and it is saved as the keeper trinkets. Every constructor gives each column a back-reference to
 * this grid before any rows are added.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class GridItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public GridColumnCollection Columns { get; set; }

        public GridRowCollection Rows { get; set; }

        /// <summary>
        /// Starts as none. Constructors may replace it, since a getter-only auto-property can be
        /// assigned there.
        /// </summary>
        public IMaybe<GridSortingInfo> IntrinsicSorting { get; } =
            Actually.No<GridSortingInfo>();

        /// <summary>
        /// Passed to rows made by AppendRow and by the packed constructor, emptied by
        /// ClearMemorized, and written out as the keeper trinkets. CreateExtra chains it in front
        /// of the context's trinket space.
        /// </summary>
        private readonly MemorizingTrinketSpace outerTrinkets;

        internal GridItem(GridItemTemplate template,
            IInteractionItemHabitat habitat,
            MemorizingTrinketSpace outerTrinkets,
            GridColumnCollection columns,
            GridRowCollection rows,
            string prompt,
            IMaybe<GridSortingInfo> intrinsicSorting,
            bool hidden) : base(template, hidden, habitat)
        {
            this.Rows = rows;
            this.Columns = columns;
            // Columns need a back-reference to their grid, and every constructor sets it right
            // after Columns is assigned.
            this.Columns.ForEach(c =>
            {
                c.Grid = this;
            });
            this.outerTrinkets = outerTrinkets;
            Prompt = prompt;
            IntrinsicSorting = intrinsicSorting;
        }

        public string Prompt { get; set; }

        public TemplateString Style
        {
            get => GridItemTemplate.ItemStyleTemplate;
        }

        public GridItemTemplate GridItemTemplate
        {
            get => (GridItemTemplate)Template;
        }

        /// <summary>
        /// Takes the first column whose OutputName matches exactly. It returns false and a null
        /// column when none matches.
        /// </summary>
        private bool TryFindColumn(string outputName, out GridColumn col)
        {
            col = Columns.FirstOrDefault(c => c.OutputName == outputName);
            return col != null;
        }

        /// <summary>
        /// The null-conditional guards a grid built without a trinket space. Only ValueListColumn
        /// instances have a resolver cache to clear.
        /// </summary>
        public void ClearMemorized()
        {
            outerTrinkets?.Clear();

            foreach (var c in Columns.OfType<ValueListColumn>())
                c.ClearResolverCache();
        }

        /// <summary>
        /// Merges only when the predecessor is also a grid and the template does not discard
        /// changes. Rows are paired by the display text of the identifier column. If that column is
        /// missing here, only the old added rows are carried over.
        /// </summary>
        public override async Task MergeFrom(InteractionItem predecessor)
        {
            var old = predecessor as GridItem;

            if (old != null && Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                if (TryFindColumn(GridItemTemplate.IdentifierColumnName,
                        out var c))
                {
                    // This grid's ordinal for the identifier column is also used to index the old
                    // row's cells, so both grids must hold that column at the same position.
                    var index = c.Ordinal;
                    foreach (var row in old.Rows.AllRows)
                    {
                        // Only the first visible row with equal text is matched, so duplicate
                        // identifiers merge into a single row. Old rows with no visible match are
                        // skipped.
                        var matchingRow = Rows.VisibleRows.FirstOrDefault(r => r.Cells[index].DisplayText.Equals(row.Cells[index].DisplayText));

                        if (matchingRow != null)
                        {
                            // An old row in the Removed state deletes its match. For example, an
                            // old row "A-1" marked Removed removes the new row whose identifier
                            // cell shows "A-1".
                            if (row.State == GridRowState.Removed)
                                Rows.Delete(matchingRow.Identifier);
                            else
                            {
                                // Selection is only ever set, never cleared, so the new row's
                                // existing selection survives an unselected old row.
                                if (row.IsSelected)
                                    matchingRow.SetSelection(true);

                                if (row.State == GridRowState.Changed)
                                {
                                    // Changed rows merge cell by cell in the template's write
                                    // order, so cells that depend on earlier cells see the merged
                                    // values.
                                    foreach (var innerCId in GridItemTemplate.ColumnWriteOrder)
                                        await matchingRow[innerCId].MergeFrom(row[innerCId]);
                                }
                            }
                        }
                    }
                }

                // Rows the user added are appended again as new rows with fresh identifiers.
                // AppendRow throws if the template does not allow adding.
                foreach (var addedRow in old.Rows.VisibleRows.Where(r => r.State == GridRowState.Added))
                {
                    var row = await AppendRow();

                    foreach (var innerCId in GridItemTemplate.ColumnWriteOrder)
                        await row[innerCId].TakeValueFrom(addedRow[innerCId]);
                }
            }
        }

        /// <summary>
        /// Builds the field list from the column output names plus the template's extra trinket
        /// names, with RowState and IsSelected added when those features are on. For example, 3
        /// columns, 1 extra name, change tracking and selection give 6 fields.
        /// </summary>
        protected async override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            var fields = Columns.Select(c => c.OutputName).Concat(GridItemTemplate.ExtraTrinketNames);

            if (GridItemTemplate.UseChangeTracking)
                fields = fields.And("RowState");

            if (GridItemTemplate.IsSelectable)
                fields = fields.And("IsSelected");

            // With change tracking, all rows are emitted, including ones not visible such as
            // removed rows, so consumers can read each row's state. Otherwise only visible rows
            // are emitted.
            var reader = new RecordTrinketEnumerableReader(await (GridItemTemplate.UseChangeTracking ?
                                                                Rows.AllRows :
                                                                Rows.VisibleRows).SelectAsync(r => r.ToRecordTrinket(Columns, true, GridItemTemplate)), fields);

            return await context.TableFactory.CreateTableTrinket(reader, fields);
        }

        public bool AllowAdd { get { return GridItemTemplate.AllowAdd; } }

        public bool AllowDelete { get { return GridItemTemplate.AllowDelete; } }

        public bool IsSelectable { get { return GridItemTemplate.IsSelectable; } }

        public bool MultiSelect { get { return GridItemTemplate.MultiSelect; } }

        public bool AcceptOnSelect { get { return GridItemTemplate.AcceptOnSelect; } }

        /// <summary>
        /// Throws unless the template allows adding. The new row shares outerTrinkets and is filled
        /// in the template's ordinal write order before being added to Rows.
        /// </summary>
        public async Task<GridRow> AppendRow(Guid id)
        {
            if (!AllowAdd)
                throw new ProgrammerSanityException("Cannot add rows");

            var row = await GridRow.CreateNew(outerTrinkets, GridItemTemplate.ColumnOrdinalWriteOrder, Columns, GridItemTemplate.ItemStyleTemplate, id);
            Rows.Add(row);

            return row;
        }

        /// <summary>
        /// Uses a random Guid as the row identifier.
        /// </summary>
        public Task<GridRow> AppendRow()
        {
            return AppendRow(Guid.NewGuid());
        }

        public void DeleteRow(Guid identifier)
        {
            // A row still in the Added state can always be deleted, even when the template forbids
            // deletion, because it was never part of the loaded data.
            if (!AllowDelete && Rows[identifier].State != GridRowState.Added)
                throw new ProgrammerSanityException("Cannot delete rows");

            Rows.Delete(identifier);
        }

        public override bool IsOutputAcceptable
        {
            get
            {
                // Hidden grids and grids with no visible rows are always acceptable.
                if (Hidden)
                    return true;

                var row = Rows.VisibleRows.FirstOrDefault();

                if (row == null)
                    return true;

                // Value-list cell positions are taken from the first visible row and applied to
                // every row. For example, cells [text, valueList, valueList] give [1, 2].
                var cellIndexes = row.Cells
                                    .Select((cell, index) => (Cell: cell, Index: index))
                                    .Where(x => x.Cell.IsValueList())
                                    .Select(x => x.Index)
                                    .ToArray();

                // With no value-list cells there is nothing to check. Otherwise every visible row
                // must be acceptable at those positions.
                return cellIndexes.Length == 0 || Rows.VisibleRows.All(r => r.IsAcceptable(cellIndexes));
            }
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.VisitGrid(this);
        }

        #region Serialization

        /// <summary>
        /// Saves one list of strings per visible row, so rows that are not visible are not
        /// restored. Both the JSON and the packed paths use it.
        /// </summary>
        private List<List<string>> CreatePackingData()
        {
           return Rows.VisibleRows.Select(r => r.SaveValues()).ToList();
        }

        /// <summary>
        /// Restoring takes two steps because constructors cannot await. The constructor builds the
        /// columns and an empty row collection, then CreateExtra adds the rows asynchronously.
        /// </summary>
        public static async ValueTask<GridItem> Create(GridItemContainer container, PackingContext context)
        {
            var item = new GridItem(container, context);

            await item.CreateExtra(container, context);

            return item;
        }

        protected async ValueTask CreateExtra(GridItemContainer container, PackingContext context)
        {
            // Restored rows resolve against outerTrinkets first, then the trinket space on the
            // context, or an empty space when the context has none.
            var space = outerTrinkets.Chain(context.TryPeek<ITrinketSpace>(EmptyTrinketSpace.Instance));

            // Lists the positions of the columns that implement IWritableColumn. For example,
            // [label, text, checkbox] with the last two writable gives [1, 2].
            var writableIndices = new List<int>(Columns.Select((c, i) => (Index: i, Column: c))
                                               .Where(x => x.Column is IWritableColumn)
                                               .Select(x => x.Index));

            foreach (var row in container.Data)
            {
                Rows.Add(await GridRow.CreateFromSaved(row, GridItemTemplate.ColumnOrdinalWriteOrder, writableIndices, Columns, space, container.Extras, GridItemTemplate.ItemStyleTemplate));
            }

            // Selection is applied by identifier only after all rows exist. A null list leaves
            // every row unselected.
            container.SelectedRowIds?.ForEach(id => Rows.SetSelection(id, true));
        }

        /// <summary>
        /// Properties are written in the same order ReadFromJson reads them, so adding or moving
        /// one needs a matching change there and a version bump.
        /// </summary>
        internal virtual async ValueTask WriteToJson(IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(GridItemTypeConverter.VERSION);

            await writer.WriteMany(GridItemTypeConverter.COLUMNS_NAME, Columns.Cast<ITypeConvertable>(), context);
            writer.WriteSerializedObject(GridItemTypeConverter.DATA_NAME, CreatePackingData(), context);
            await writer.WriteKnownObjectAsync<TemplateString>(GridItemTypeConverter.STYLE_NAME, Style, context);
            writer.WriteStringArrayProperty(GridItemTypeConverter.SELECTED_ROW_IDS_NAME, Rows.VisibleRows.Where(r => r.IsSelected).Select(r => r.Identifier.ToString()).ToArray());

            // Only rows with at least one extra key are written, keyed by the identifier string.
            var rowsWithExtras = Rows.VisibleRows.Where(x => x.Extras.Keys.Any()).ToList();

            await writer.WriteKnownDictionary(GridItemTypeConverter.EXTRAS_NAME, rowsWithExtras.Select(r => r.Identifier.ToString()), rowsWithExtras.Select(r => r.Extras), context);
            await writer.WriteKnownObjectAsync(GridItemTypeConverter.KEEPER_TRINKETS_NAME, await TrinketDictionary.Create(outerTrinkets), context);

            writer.WriteParent(() => {
                new InputInteractionItemAbstractConverter().ToJson(this, writer, context);
            });

            // An absent sort is written as Guid.Empty and false. The reader treats Guid.Empty as
            // no sorting.
            writer.WriteGuidProperty(GridItemTypeConverter.INTRINSIC_SORTING_COL_ID_NAME,
                IntrinsicSorting.Select(s => s.ColumnId).Otherwise(Guid.Empty));

            writer.WriteBoolProperty(GridItemTypeConverter.INTRINSIC_SORTING_DESCENDING_NAME,
                IntrinsicSorting.Select(s => s.Descending).Otherwise(false));

            writer.WriteStringProperty(GridItemTypeConverter.PROMPT_NAME, Prompt);
        }

        /// <summary>
        /// Reads in the writer's order. The sort fields are read only when the version is above 1,
        /// and the prompt only when it is above 2. For example, version 2 restores the sort and
        /// leaves the prompt empty.
        /// </summary>
        internal static async ValueTask<GridItemContainer> ReadFromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            var columnContainers = reader.ReadManyObjectsCustom(GridItemTypeConverter.COLUMNS_NAME, context, () =>
            {
                // The column's type field selects its converter. A converter that does not
                // implement IGridColumnConverter makes the cast throw.
                var columnTypeName = reader.ReadTypeField();
                var converter = context.TypeConverterResolver.ResolveTypeConverter(columnTypeName);

                return ((IGridColumnConverter)converter).ContainerFromJson(reader, context);
            });
            var data = reader.ReadSerializedObject<List<List<string>>>(GridItemTypeConverter.DATA_NAME, context);
            var style = await reader.ReadKnownObject<TemplateString>(GridItemTypeConverter.STYLE_NAME, context);
            var selectedRowIds = reader.ReadStringArrayProperty(GridItemTypeConverter.SELECTED_ROW_IDS_NAME).Select(Guid.Parse).ToArray();

            // Keys are turned back into row Guids, and Guid.Parse throws on a malformed key.
            var extras = (await reader.ReadKnownDictionary<RecordTrinket>(GridItemTypeConverter.EXTRAS_NAME, context)).ToDictionary(kvp => Guid.Parse(kvp.Key),
                                                                                                               kvp => kvp.Value);

            var removedTrinkets = await reader.ReadKnownObject<TrinketDictionary>(GridItemTypeConverter.KEEPER_TRINKETS_NAME, context);
            var parent = reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context));

            var intrinsicSortingColId = Actually.No<GridSortingInfo>();

            if (version > 1)
            {
                var colId = reader.ReadGuidProperty(GridItemTypeConverter.INTRINSIC_SORTING_COL_ID_NAME);
                var descending = reader.ReadBoolProperty(GridItemTypeConverter.INTRINSIC_SORTING_DESCENDING_NAME);

                if (colId != Guid.Empty)
                    intrinsicSortingColId = new GridSortingInfo(colId, descending).ToSome();
            }

            return new GridItemContainer(version > 2 ? reader.ReadStringProperty(GridItemTypeConverter.PROMPT_NAME) : "",
                                         columnContainers,
                                         data,
                                         style,
                                         selectedRowIds,
                                         extras,
                                         removedTrinkets,
                                         intrinsicSortingColId,
                                         parent);
        }

        /// <summary>
        /// Uses GridItemTemplate, which casts Template, so it depends on the base constructor
        /// having set Template. Rows stay empty here until CreateExtra fills them.
        /// </summary>
        internal GridItem(GridItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            outerTrinkets = new MemorizingTrinketSpace(container.KeeperTrinkets);
            Prompt = container.Prompt;

            // Columns are built inside the template's scope on the context, so column factories
            // can reach it.
            context.WithScope(GridItemTemplate, () =>
            {
                Columns = new GridColumnCollection(container.ColumnContainers.Select(c => GridColumnFactory.FromContainer(c, context)));
            });

            this.Columns.ForEach(c => {
                c.Grid = this;
            });

            // Deletion, selection and multi-select rules come from the template.
            Rows = new GridRowCollection(GridItemTemplate.AllowDelete, GridItemTemplate.IsSelectable, GridItemTemplate.MultiSelect);
            
            IntrinsicSorting = container.IntrinsicSorting;
        }

        /// <summary>
        /// A grid never reports treasures.
        /// </summary>
        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// Holds the same data as WriteToJson, but extras are packed for every visible row and
        /// keyed by short Guid. The keeper trinkets are built by blocking on the asynchronous
        /// TrinketDictionary.Create.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedGridItem_()
            {
                Columns = Packer.PackMany(Columns.Cast<ICanBePacked>(), packingContext),
                Data = CreatePackingData(),
                Prompt = Prompt,
                ItemStyle = packingContext.Pack(Style),
                SelectedRowIds = Rows.VisibleRows.Where(r => r.IsSelected).Select(r => r.Identifier).ToList(),
                Extras = Packer.PackDictionary(Rows.VisibleRows.Select(r => r.Identifier.ToShortGuid()), Rows.VisibleRows.Select(r => r.Extras).Cast<ICanBePacked>(), packingContext),
                KeeperTrinkets = Packer.Pack(BlockableTask.Run(async () => await TrinketDictionary.Create(outerTrinkets)).GetAwaiter().GetResult(), packingContext),
                IntrinsicSortedColumnIdOrEmpty = IntrinsicSorting.Select(s => s.ColumnId.ToString()).Otherwise(string.Empty),
                InstrisicSortingDescending = IntrinsicSorting.Select(s => s.Descending).Otherwise(false)
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Restores everything in one synchronous step, blocking on each row's creation. Unlike
        /// CreateExtra, rows resolve only against outerTrinkets.
        /// </summary>
        public GridItem(PackedGridItem_ packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            var data = packed.Data.Thing;
            outerTrinkets = new MemorizingTrinketSpace(Unpacker.Unpack<TrinketDictionary>(packed.KeeperTrinkets, packingContext));

            Prompt = (string)packed.Prompt;

            var sortedColumnId = (string)packed.IntrinsicSortedColumnIdOrEmpty;
            // An empty or missing column id leaves IntrinsicSorting as none.
            if (!string.IsNullOrEmpty(sortedColumnId))
                IntrinsicSorting = new GridSortingInfo(Guid.Parse(sortedColumnId), (bool)packed.InstrisicSortingDescending).ToSome();

            Columns = new GridColumnCollection(Unpacker.UnpackMany<GridColumn, GridItemTemplate>(packed.Columns, packingContext, GridItemTemplate));

            Columns.ForEach(c =>
            {
                c.Grid = this;
            });

            Rows = new GridRowCollection(GridItemTemplate.AllowDelete, GridItemTemplate.IsSelectable, GridItemTemplate.MultiSelect);

            var extras = Unpacker.UnpackDictionary<RecordTrinket>(packed.Extras, packingContext).ToDictionary(p => p.Key.ParseShortGuid(), p => p.Value);

            var writableIndices = new List<int>(Columns
                .Select((c, i) => (Index: i, Column: c))
                .Where(x => x.Column is IWritableColumn)
                .Select(x => x.Index));

            foreach (var row in data)
            {
                Rows.Add(GridRow.CreateFromSaved(row, GridItemTemplate.ColumnOrdinalWriteOrder, writableIndices, Columns, outerTrinkets, extras, GridItemTemplate.ItemStyleTemplate).GetAwaiter().GetResult());
            }

            // Selection is applied after all rows are added. A null list is skipped.
            packed.SelectedRowIds?.Thing.ForEach(id => Rows.SetSelection(id, true));
        }

        #endregion
    }
}
