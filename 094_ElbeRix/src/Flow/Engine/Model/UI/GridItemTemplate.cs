/*
 * Defines the template for a grid interaction item: it holds column templates, a column write
 * order, trinket name lists and add, delete, selection and change-tracking flags. At run time,
 * Create builds the columns first, then fills rows from an optional table source, gathers the
 * keeper trinkets and resolves the prompt in the requested language. It passes all of these to a
 * new GridItem. The second constructor and Pack are a matched pair: Pack writes the same fields
 * into a PackedGridItemTemplate, and that constructor reads them back, so a field added to one
 * must be added to the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class GridItemTemplate : InputInteractionItemTemplate, ICanBePacked
    {
        private readonly GridColumnTemplate[] columnTemplates;
        /// <summary>
        /// Column identities in the order rows write their cells; the first constructor requires it
        /// to hold every column's identity exactly as many times as there are columns.
        /// </summary>
        private readonly Guid[] writeOrder;
        private readonly string[] keeperTrinketNames;
        private readonly string[] extraTrinketNames;
        private readonly bool allowAdd;
        private readonly bool allowDelete;
        private readonly bool useChangeTracking;
        private readonly bool isSelectable;
        private readonly bool multiSelect;

        public const string ROW_STATE_TRINKET_NAME = "RowState";
        public const string ROW_SELECTION_TRINKET_NAME = "IsSelected";

        public GridItemTemplate(string outputVariableName, 
            LocalizedTemplateString prompt, VariableUsage sourceOrNull, 
            IEnumerable<GridColumnTemplate> columnTemplates, IEnumerable<Guid> writeOrder, 
            IEnumerable<string> keeperTrinketNames, IEnumerable<string> extraTrinketNames, 
            bool allowAdd, bool allowDelete, bool useChangeTracking, bool isSelectable, bool multiSelect, 
            TemplateString itemStyle)
            : base(outputVariableName)
        {
            // The inputs are copied into arrays, so later changes to the caller's sequences do not
            // reach the template.
            this.columnTemplates = columnTemplates.ToArray();
            Prompt = prompt;
            SourceOrNull = sourceOrNull;
            this.writeOrder = writeOrder.ToArray();
            this.keeperTrinketNames = keeperTrinketNames.ToArray();
            this.extraTrinketNames = extraTrinketNames.ToArray();
            this.allowAdd = allowAdd;
            this.allowDelete = allowDelete;
            this.useChangeTracking = useChangeTracking;
            this.isSelectable = isSelectable;
            this.multiSelect = multiSelect;
            // A null style falls back to TemplateString.Empty, so GetRows always receives a
            // template.
            ItemStyleTemplate = itemStyle ?? TemplateString.Empty;

            // Equal length plus containment means that, with distinct column identities, the write
            // order is a permutation of the columns. FindOrdinal depends on this: its First call
            // throws when an identity has no match.
            if (this.writeOrder.Length != this.columnTemplates.Length || this.columnTemplates.Any(c => !this.writeOrder.Contains(c.Identity)))
                throw new ProgrammerSanityException("All columns must be included in the write order list.");
        }

        public TemplateString ItemStyleTemplate { get; private set; }

        public override bool IsReadOnly
        {
            // With no columns, All returns true, so the grid is read-only exactly when neither
            // adding nor deleting is allowed.
            get { return columnTemplates.All(c => c.IsReadOnly) && !AllowAdd && !AllowDelete; }
        }

        public LocalizedTemplateString Prompt { get; private set; }

        public VariableUsage SourceOrNull { get; private set; }

        public IEnumerable<GridColumnTemplate> ColumnTemplates
        {
            get { return columnTemplates; }
        }

        public IEnumerable<string> ExtraTrinketNames
        {
            get { return extraTrinketNames; }
        }

        public IEnumerable<Guid> ColumnWriteOrder
        {
            get { return writeOrder; }
        }

        public IEnumerable<int> ColumnOrdinalWriteOrder
        {
            // This is a lazy projection, so each enumeration calls FindOrdinal again for every
            // entry. Example: columns A, B, C with write order C, A, B give ordinals 2, 0, 1.
            get { return writeOrder.Select(FindOrdinal); }
        }

        public bool AllowAdd
        {
            get { return allowAdd; }
        }

        public bool AllowDelete
        {
            get { return allowDelete; }
        }

        public bool UseChangeTracking
        {
            get { return useChangeTracking; }
        }

        public bool IsSelectable
        {
            get { return isSelectable; }
        }

        public bool MultiSelect
        {
            get { return multiSelect; }
        }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            throw new NotImplementedException();
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Columns are built first because GetRows needs them to shape each row.
            GridColumnCollection columns = GetColumns(trinkets, languageCode);
            GridRowCollection rows = GetRows(trinkets, columns);
            TrinketDictionary keepers = GetKeepers(trinkets);
            return new GridItem(this, habitat, keepers, columns, rows, Prompt.ResolveToString(trinkets, languageCode));
        }

        protected TrinketDictionary GetKeepers(ITrinketSpace trinkets)
        {
            // Each keeper name is read from the current trinket space while the dictionary is
            // built.
            return new TrinketDictionary(keeperTrinketNames, n => trinkets.Read(n));
        }

        protected GridRowCollection GetRows(ITrinketSpace trinkets, GridColumnCollection columns)
        {
            // ---- Create a list to hold the grid's rows.

            var ret = new GridRowCollection();

            // ---- Read the rows of the source trinket found in the source variable.

            if (SourceOrNull != null) {
                // The table is only read when a source variable is set; without one, the returned
                // collection is empty.
                var trinketToRead = SourceOrNull.ResolveTrinket<TableTrinket>(trinkets);
                // A single wrapper over the outer trinket space is created once and shared by
                // every row built in the loop below.
                var tocStaticValues = new MemorizingTrinketSpace(trinkets);

                using (var reader = trinketToRead.GetReader()) {
                    // ---- Create a trinket space that represents the current row of the
                    // reader.

                    var readerTrinkets = new TableReaderTrinketSpace(reader, trinketToRead.FieldNames, null);

                    // ---- Iterate through the reader's rows.

                    while (reader.Read()) {
                        // ---- Create a row and add it to the row list.

                        var newRow = GridRow.CreateFromSource(readerTrinkets, tocStaticValues, ColumnOrdinalWriteOrder, columns, extraTrinketNames,
                            ItemStyleTemplate);
                        // Rows keep the order in which the reader yields them.
                        ret.Add(newRow);
                    }
                }
            }

            // ---- Return the row list.

            return ret;
        }

        protected GridColumnCollection GetColumns(ITrinketSpace trinkets, string languageCode)
        {
            // Columns keep the order of columnTemplates, which is the order whose indices
            // FindOrdinal returns.
            return new GridColumnCollection(columnTemplates.Select(c => c.CreateColumn(trinkets, languageCode)));
        }

        private int FindOrdinal(Guid columnIdentity)
        {
            // Returns the zero-based position of the column whose Identity matches the given
            // value, and throws if none does.
            return ColumnTemplates.Select((c, i) => new { Index = i, ColumnTemplate = c }).First(c => c.ColumnTemplate.Identity == columnIdentity).Index;
        }

        public GridItemTemplate(PackedGridItemTemplate packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Prompt = packed.Prompt.Unpack<LocalizedTemplateString>(packingContext);
            if (packed.Source != null)
                SourceOrNull = VariableUsage.ParseWithType(packed.Source);
            columnTemplates = packed.ColumnTemplates.UnpackMany<GridColumnTemplate>(packingContext).ToArray();
            writeOrder = packed.WriteOrder.Thing.ToArray();
            keeperTrinketNames = packed.KeeperTrinketNames.Thing.ToArray();
            extraTrinketNames = packed.ExtraTrinketNames.Thing.ToArray();
            allowAdd = packed.AllowAdd;
            allowDelete = packed.AllowDelete;
            useChangeTracking = packed.UseChangeTracking;
            isSelectable = packed.IsSelectable;
            multiSelect = packed.MultiSelect;

            // A missing packed style falls back to TemplateString.Empty, matching the first
            // constructor.
            ItemStyleTemplate = packed.ItemStyleTemplate != null ? packed.ItemStyleTemplate.Unpack<TemplateString>(packingContext) : TemplateString.Empty;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The packed field values are the inputs the unpacking constructor reads. WithParent
            // attaches the base class's packed state, which that constructor passes to its base as
            // packed.Parent.
            return new PackedGridItemTemplate
            {
                Prompt = packingContext.Pack(Prompt),
                Source = SourceOrNull != null ? SourceOrNull.ToTypeAndPathString() : null,
                ColumnTemplates = ColumnTemplates.Cast<ICanBePacked>().PackMany(packingContext),
                WriteOrder = writeOrder.ToList(),
                KeeperTrinketNames = keeperTrinketNames.ToList(),
                ExtraTrinketNames = extraTrinketNames.ToList(),
                AllowAdd = AllowAdd,
                AllowDelete = AllowDelete,
                UseChangeTracking = UseChangeTracking,
                IsSelectable = IsSelectable,
                MultiSelect = MultiSelect,
                ItemStyleTemplate = ElbeRix.Framework.Serialization.Packer.Pack(ItemStyleTemplate, packingContext)
            }.WithParent(base.Pack(packingContext));
        }
    }
}
