/*
 * Describes a grid input item: its columns, row source, edit and selection flags, and the order in
 * which column values are written. Create resolves the column titles and copies the keeper
 * variables into a memorizing space. It then reads one row per record of the source table and
 * hands everything to a GridItem. The write order is held both as column identities and as indexes
 * into the column array, and each constructor rebuilds the indexes from the identities. Pack and
 * the packed constructor convert templates to and from PackedGridItemTemplate.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class GridItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Columns in display order; ColumnOrdinalWriteOrder holds indexes into this array.
        /// </summary>
        private readonly GridColumnTemplate[] columnTemplates;
        /// <summary>
        /// Column identities in the order values are written; the public constructor requires this
        /// list to match the column count and hold every column identity.
        /// </summary>
        private readonly Guid[] writeOrder;
        /// <summary>
        /// Names read once per Create into a TrinketDictionary, and also reported as used
        /// variables.
        /// </summary>
        private readonly string[] keeperTrinketNames;
        /// <summary>
        /// Names copied from each source record into that row's RecordTrinket, and added as output
        /// fields after the column outputs.
        /// </summary>
        private readonly string[] extraTrinketNames;
        /// <summary>
        /// Added to the output table only when UseChangeTracking is on.
        /// </summary>
        public const string ROW_STATE_TRINKET_NAME = "RowState";
        /// <summary>
        /// Added to the output table only when IsSelectable is on.
        /// </summary>
        public const string ROW_SELECTION_TRINKET_NAME = "IsSelected";

        public TemplateString ItemStyleTemplate { get; set; }
        public GridRowHeight RowHeight { get; }
        public string IdentifierColumnName { get; }
        /// <summary>
        /// Entry i is the index in columnTemplates of the column at position i of writeOrder;
        /// assigning this property does not change writeOrder.
        /// </summary>
        public IReadOnlyList<int> ColumnOrdinalWriteOrder { get; set; }
        public bool AllowAdd { get; }
        public bool AllowDelete { get; }
        public bool UseChangeTracking { get; }
        public bool IsSelectable { get; }
        public bool MultiSelect { get; }
        public bool AcceptOnSelect { get; }
        public LocalizedTemplateString Prompt { get; set; }
        public VariableUsage SourceOrNull { get; set; }
        public IEnumerable<GridColumnTemplate> ColumnTemplates => columnTemplates;
        /// <summary>
        /// Collects names from the hide condition, the prompt, the item style, the source's root
        /// name when it has one, the keeper names and each column, in that order; duplicates are
        /// not removed.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var name in ConditionToHideTemplate.GetNamesOfUsedVariables())
            {
                yield return name;
            }

            foreach (var name in Prompt.GetNamesOfUsedVariables())
            {
                yield return name;
            }

            foreach (var name in ItemStyleTemplate.GetNamesOfUsedVariables())
            {
                yield return name;
            }

            if (!string.IsNullOrEmpty(SourceOrNull?.RootName))
            {
                yield return SourceOrNull.RootName;
            }

            foreach (string name in KeeperTrinketNames)
            {
                yield return name;
            }

            foreach (var name in ColumnTemplates?.SelectMany(c => c.GetNamesOfUsedVariables()) ??
                                 Enumerable.Empty<string>())
            {
                yield return name;
            }
        }

        /// <summary>
        /// The grid counts as read-only only when no cell can be edited and rows can be neither
        /// added nor removed.
        /// </summary>
        /// <summary>
        /// The table the grid writes: one field per column output name, then the extra names, then
        /// RowState and IsSelected when those features are on, as GridItem.ToTrinket builds it.
        /// </summary>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // Example: columns with outputs Name and Qty, extra name Note, change tracking on and
            // selection off give the fields Name, Qty, Note, RowState.
            var fields = ColumnTemplates.Select(c => c.OutputName).Concat(ExtraTrinketNames);
            if (UseChangeTracking)
                fields = fields.And(ROW_STATE_TRINKET_NAME);
            if (IsSelectable)
                fields = fields.And(ROW_SELECTION_TRINKET_NAME);
            return new TableVariable(OutputVariableName, fields);
        }

        /// <summary>
        /// An empty column list counts as all read-only, because All returns true on an empty
        /// sequence.
        /// </summary>
        public override bool IsReadOnly => columnTemplates.All(c => c.IsReadOnly) && !AllowAdd && !AllowDelete;

        public IEnumerable<string> ExtraTrinketNames => extraTrinketNames;
        public IEnumerable<string> KeeperTrinketNames => keeperTrinketNames;
        public IEnumerable<Guid> ColumnWriteOrder => writeOrder;


        public GridItemTemplate(string outputVariableName, LocalizedTemplateString prompt,
                                VariableUsage sourceOrNull, IEnumerable<GridColumnTemplate> columnTemplates,
                                IEnumerable<Guid> writeOrder, IEnumerable<string> keeperTrinketNames,
                                IEnumerable<string> extraTrinketNames,
                                bool allowAdd, bool allowDelete,
                                bool useChangeTracking, bool isSelectable, bool multiSelect, bool acceptOnSelect,
                                TemplateString itemStyle, GridRowHeight rowHeight,
                                ReloadMergeStrategy reloadMergeStrategy, string identifierColumnName)
            : base(outputVariableName, reloadMergeStrategy)
        {
            this.columnTemplates = columnTemplates.ToArray();
            Prompt = prompt;
            SourceOrNull = sourceOrNull;
            this.writeOrder = writeOrder.ToArray();
            // Maps identities to indexes: columns [A,B,C] with write order [C,A,B] give [2,0,1].
            // An identity with no matching column makes First throw here, before the check below
            // runs.
            ColumnOrdinalWriteOrder =
                this.writeOrder.Select(FindOrdinal).ToList();
            this.keeperTrinketNames = keeperTrinketNames.ToArray();
            this.extraTrinketNames = extraTrinketNames.ToArray();
            AllowAdd = allowAdd;
            AllowDelete = allowDelete;
            UseChangeTracking = useChangeTracking;
            IsSelectable = isSelectable;
            MultiSelect = multiSelect;
            AcceptOnSelect = acceptOnSelect;
            ItemStyleTemplate = itemStyle ?? TemplateString.Empty;
            RowHeight = rowHeight;
            IdentifierColumnName = identifierColumnName;
            // Equal length plus every column being present means each column is written; with
            // distinct column identities, the write order is then a permutation of the columns.
            if (this.writeOrder.Length != this.columnTemplates.Length ||
                this.columnTemplates.Any(c => !this.writeOrder.Contains(c.Identity)))
            {
                throw new ProgrammerSanityException("All columns must be included in the write order list.");
            }
        }

        /// <inheritdoc />
        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode,
                                                           IInteractionItemHabitat habitat)
        {
            // Titles are resolved first so that GetRows can build cells against the finished
            // columns.
            var columns = await GetColumns(trinkets, languageCode);
            // Keeper values are read once from the incoming space and held in the memorizing
            // space, which the GridItem also receives.
            var memorizing = new MemorizingTrinketSpace(await GetKeepers(trinkets));
            // Rows are read through the memorizing space chained with the original space.
            var rows = await GetRows(memorizing.Chain(trinkets), columns);
            // The item starts unsorted, and the hide condition is evaluated against the original
            // space.
            return new GridItem(this, habitat, memorizing, columns, rows,
                                await Prompt.ResolveToString(trinkets, languageCode),
                                Actually.No<GridSortingInfo>(),
                                await ConditionToHideTemplate.IsTruthy(trinkets));
        }

        /// <summary>
        /// Reads each keeper name through trinkets.Read into a dictionary.
        /// </summary>
        protected Task<TrinketDictionary> GetKeepers(ITrinketSpace trinkets) =>
            TrinketDictionary.Create(keeperTrinketNames, trinkets.Read);

        internal ValueTask<TableTrinket> GetSourceTableOrNull(ITrinketSpace trinkets)
        {
            // Without a source, this returns a completed ValueTask holding null, which GetRows
            // treats as having no rows.
            return SourceOrNull?.ResolveTrinket<TableTrinket>(trinkets) ?? new ValueTask<TableTrinket>((TableTrinket)null);
        }

        internal async Task<GridRowCollection> GetRows(ITrinketSpace trinkets, GridColumnCollection columns)
        {
            // The collection takes the delete and selection flags; it stays empty when no source
            // table resolves.
            var rows = new GridRowCollection(AllowDelete, IsSelectable, MultiSelect);
            var table = await GetSourceTableOrNull(trinkets);
            if (table != null)
            {
                // The reader is disposed when the block ends, including when building a row
                // throws.
                using var reader = await table.GetReader();
                // This space reads fields from the reader's current record, so the values it
                // returns change with each Read call.
                var space = new TableReaderTrinketSpace(reader, table.FieldNames, null);
                while (await reader.Read())
                {
                    // Copies the extra names from the current record, using each name as both the
                    // record's field name and the source field.
                    var t = await RecordTrinket.FromEnumerableValueAsync(extraTrinketNames, n => n, n => space.Read(n));
                    // Builds the row from the current record and the outer space, passing the
                    // column indexes in write order, the columns, the item style and the
                    // extra-field record.
                    var row = await GridRow.CreateFromSource(space, trinkets, ColumnOrdinalWriteOrder, columns, ItemStyleTemplate, t);
                    rows.Add(row);
                }
            }

            return rows;
        }

        protected async Task<GridColumnCollection> GetColumns(ITrinketSpace trinkets, string languageCode)
        {
            return new GridColumnCollection(
                await columnTemplates.ToAsyncEnumerable().SelectAwait(async c =>
                {
                    string title = await c.Title.ResolveToString(trinkets, languageCode);
                    return c.CreateColumn(title);
                }).ToListAsync());
        }

        private int FindOrdinal(Guid columnIdentity)
        {
            // Returns the position of the first column with that identity; First throws
            // InvalidOperationException when no column matches.
            return ColumnTemplates.Select((c, i) => new { Index = i,ColumnTemplate = c }).First(c => c.ColumnTemplate.Identity == columnIdentity).Index;
        }

        /// <summary>
        /// Rebuilds a template from its packed form; a null Source leaves SourceOrNull null, and a
        /// null item style becomes TemplateString.Empty.
        /// </summary>
        public GridItemTemplate(PackedGridItemTemplate packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Prompt = packed.Prompt.Unpack<LocalizedTemplateString>(packingContext);

            if (packed.Source != null)
            {
                SourceOrNull = VariableUsage.ParseWithType(packed.Source);
            }

            columnTemplates = packed.ColumnTemplates.UnpackMany<GridColumnTemplate>(packingContext).ToArray();
            writeOrder = packed.WriteOrder.Thing.ToArray();
            // Only identities are packed, so the indexes are recomputed here, after
            // columnTemplates is set, because FindOrdinal reads ColumnTemplates.
            ColumnOrdinalWriteOrder = writeOrder.Select(FindOrdinal).ToList();
            keeperTrinketNames = packed.KeeperTrinketNames.Thing.ToArray();
            extraTrinketNames = packed.ExtraTrinketNames.Thing.ToArray();
            AllowAdd = packed.AllowAdd;
            AllowDelete = packed.AllowDelete;
            UseChangeTracking = packed.UseChangeTracking;
            IsSelectable = packed.IsSelectable;
            MultiSelect = packed.MultiSelect;
            ItemStyleTemplate = packed.ItemStyleTemplate != null ? packed.ItemStyleTemplate.Unpack<TemplateString>(packingContext): TemplateString.Empty;
        }

        /// <summary>
        /// Takes the already built values from a type-converter container as they are.
        /// </summary>
        internal GridItemTemplate(GridItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            SourceOrNull = container.SourceOrNull;
            columnTemplates = container.ColumnTemplates.ToArray();
            writeOrder = container.WriteOrder.ToArray();
            ColumnOrdinalWriteOrder = writeOrder.Select(FindOrdinal).ToList();
            keeperTrinketNames = container.KeeperTrinketNames.ToArray();
            extraTrinketNames = container.ExtraTrinketNames.ToArray();
            AllowAdd = container.AllowAdd;
            AllowDelete = container.AllowDelete;
            UseChangeTracking = container.UseChangeTracking;
            IsSelectable = container.IsSelectable;
            MultiSelect = container.MultiSelect;
            AcceptOnSelect = container.AcceptOnSelect;
            ItemStyleTemplate = container.ItemStyleTemplate;
            RowHeight = container.RowHeight;
            IdentifierColumnName = container.IdentifierColumnName;
        }

        /// <summary>
        /// Copies a template: the arrays are new, but the column templates, prompt and source are
        /// the same objects as in the original.
        /// </summary>
        internal GridItemTemplate(GridItemTemplate template) : base(
            template.OutputVariableName, template.LayoutRow, template.ConditionToHideTemplate,
            template.Identity, template.ReloadMergeStrategy)
        {
            Prompt = template.Prompt;
            SourceOrNull = template.SourceOrNull;
            columnTemplates = template.ColumnTemplates.ToArray();
            writeOrder = template.ColumnWriteOrder.ToArray();
            keeperTrinketNames = template.KeeperTrinketNames.ToArray();
            extraTrinketNames = template.ExtraTrinketNames.ToArray();
            AllowAdd = template.AllowAdd;
            AllowDelete = template.AllowDelete;
            UseChangeTracking = template.UseChangeTracking;
            IsSelectable = template.IsSelectable;
            MultiSelect = template.MultiSelect;
            AcceptOnSelect = template.AcceptOnSelect;
            ItemStyleTemplate = template.ItemStyleTemplate;
            // Must run after columnTemplates and writeOrder are set, since FindOrdinal searches
            // ColumnTemplates.
            ColumnOrdinalWriteOrder = writeOrder.Select(FindOrdinal).ToList();
            RowHeight = template.RowHeight;
            IdentifierColumnName = template.IdentifierColumnName;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Source is stored as a type-and-path string, which the packed constructor turns back
            // into a VariableUsage with ParseWithType; the base part is packed as the parent.
            return new PackedGridItemTemplate
            {
                Prompt = packingContext.Pack(Prompt),
                Source = SourceOrNull?.ToTypeAndPathString(),
                ColumnTemplates = ColumnTemplates.Cast<ICanBePacked>().PackMany(packingContext),
                WriteOrder = writeOrder.ToList(),
                KeeperTrinketNames = keeperTrinketNames.ToList(),
                ExtraTrinketNames = extraTrinketNames.ToList(),
                AllowAdd = AllowAdd, AllowDelete = AllowDelete, UseChangeTracking = UseChangeTracking,
                IsSelectable = IsSelectable, MultiSelect = MultiSelect,
                ItemStyleTemplate = Packer.Pack(ItemStyleTemplate, packingContext)
            }.WithParent(base.Pack(packingContext));
        }
    }
}
