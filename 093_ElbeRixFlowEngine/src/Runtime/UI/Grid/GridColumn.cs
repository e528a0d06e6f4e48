/*
 * Carries the column side of the grid. An untyped base holds a template and title and derives
 * size, visibility, editability and scannability from the template. A typed layer creates cells of
 * one kind and finds a row's cell by position. A collection indexes columns by output name and by
 * identity and resolves dependency chains through IDependentColumn, and a factory rebuilds columns
 * from containers. Packing keeps only the output name and title. Unpacking finds the template
 * again by output name in the grid template taken from the packing context. Grid must be assigned
 * before Ordinal or the typed indexer is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public abstract class GridColumn
    {

        public abstract ValueTask<GridCell> CreateCell(GridRow row, string sourceValueOrNull, ITrinketSpace scope);

        public GridColumn(GridColumnTemplate template, string title)
        {
            Template = template;
            Title = title;
        }

        public string Title { get; }
        internal GridColumnTemplate Template { get; }
        internal GridItem Grid { get; set; }

        public GridColumnSize Size => Template.Size;
        public GridColumnSizeMode SizeMode => Template.SizeMode;
        public Guid Identity => Template.Identity;
        public bool IsVisible => Template.IsVisible;
        /// <summary>
        /// Looked up by output name on every read; a null Grid throws, and a name missing from the
        /// collection throws KeyNotFoundException.
        /// </summary>
        public int Ordinal => Grid.Columns.GetOrdinal(OutputName);
        public bool Editable => !Template.IsReadOnly;
        /// <summary>
        /// Only text, numeric, computed and value-list templates carry a Scannable flag; any other
        /// template kind reports false.
        /// </summary>
        public bool IsScannable
        {
            get
            {
                switch (Template)
                {
                    case TextColumnTemplate textTemplate:
                        {
                            return textTemplate.Scannable;
                        }
                    case NumericColumnTemplate numericTemplate:
                        {
                            return numericTemplate.Scannable;
                        }
                    case ComputedColumnTemplate computedTemplate:
                        {
                            return computedTemplate.Scannable;
                        }
                    case ValueListColumnTemplate valueListTemplate:
                        {
                            return valueListTemplate.Scannable;
                        }
                    default:
                        return false;
                }
            }
        }

        public TemplateString CellColorTemplate => Template.CellColor;

        internal string OutputName => Template.OutputName;

        public abstract IComparer<GridRow> CreateRowComparer();

        public abstract T Accept<T>(IGridColumnVisitor<T> visitor);

        /// <summary>
        /// Stores only output name and title; all other settings come back from the matched
        /// template on unpacking, so the output name is the sole link between packed data and
        /// template.
        /// </summary>
        protected PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedGridColumn
            {
                OutputName = (PackedString)OutputName,
                Title = (PackedString)Title
            };
        }

        protected GridColumn(PackedGridColumn packed, PackingContext packingContext)
        {
            var gridItemTemplate = packingContext.Peek<GridItemTemplate>();
            // The grid template comes from the packing context via Peek. First throws
            // InvalidOperationException if no column template has this output name, and takes the
            // earliest match if several do.
            Template = gridItemTemplate.ColumnTemplates.First(c => c.OutputName == (string)packed.OutputName);
            Title = (string)packed.Title;
        }

        protected GridColumn(GridColumnContainer container, PackingContext context)
        {
            var gridItemTemplate = context.Peek<GridItemTemplate>();
            Template = gridItemTemplate.ColumnTemplates.First(c => c.OutputName == container.OutputName);
            Title = container.Title;
        }
    }

    public abstract class GridColumn<TCell> : GridColumn where TCell : GridCell
    {
        protected abstract ValueTask<TCell> CreateTypedCell(
            GridRow row,
            string sourceValueOrNull,
            ITrinketSpace trinkets);

        protected GridColumn(GridColumnTemplate template, string title)
            : base(template, title)
        {
        }

        /// <summary>
        /// Lets callers of the untyped API receive a GridCell while subclasses implement only the
        /// typed creation.
        /// </summary>
        public override async ValueTask<GridCell> CreateCell(
            GridRow row,
            string sourceValueOrNull,
            ITrinketSpace scope)
        {
            return await CreateTypedCell(row, sourceValueOrNull, scope);
        }

        /// <summary>
        /// Resolves the row by id, then the cell at this column's ordinal, then casts; a cell of
        /// another kind at that position throws InvalidCastException.
        /// </summary>
        public TCell this[Guid rowId] => (TCell)Grid.Rows[rowId][Ordinal];

        protected GridColumn(PackedGridColumn packed, PackingContext packingContext) : base(packed, packingContext)
        {
        }

        protected GridColumn(GridColumnContainer container, PackingContext context) : base(container, context)
        {
        }

    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly GridColumn[] columns;
        private readonly Dictionary<string, int> ordinals;
        private readonly Dictionary<Guid, int> ordinalsByIdentity;


        /// <summary>
        /// Materialises the columns once and builds two position maps. For columns named A and B,
        /// ordinals become A=0, B=1, and identities map the same way. ToDictionary throws
        /// ArgumentException if two columns share an output name or an identity.
        /// </summary>
        public GridColumnCollection(IEnumerable<GridColumn> columns)
        {
            this.columns = columns.ToArray();
            ordinals = this.columns.Select((c, i) => new { Index = i, Name = c.OutputName }).ToDictionary(x => x.Name, x => x.Index);
            ordinalsByIdentity = this.columns.Select((c, i) => new { Index = i, Identity = c.Template.Identity }).ToDictionary(x => x.Identity, x => x.Index);
        }

        /// <summary>
        /// Returns transitive dependents. First come the columns, excluding the argument via
        /// ExceptElement, whose declared dependency identities include this column's identity; then
        /// the same search runs recursively on each of them. If C depends on B and B on A, asking
        /// for A yields B, then C. A column reachable along two paths is returned more than once.
        /// Cast is valid because every candidate came from the column array.
        /// </summary>
        public IEnumerable<GridColumn> GetDependentColumns(GridColumn column)
        {
            var immediateDependents =
                this
                    .columns
                    .ExceptElement(column)
                    .OfType<IDependentColumn>()
                    .Where(c => c.DependencyColumnIdentities.Contains(column.Template.Identity))
                    .Cast<GridColumn>()
                    .ToList();

            // The direct list is computed now by ToList, but the recursive part is deferred and
            // runs only as the result is enumerated.
            return immediateDependents
                .Concat(immediateDependents.SelectMany(GetDependentColumns));
        }

        public int Count => columns.Length;

        public GridColumn this[int index] => columns[index];
        /// <summary>
        /// Both indexers throw KeyNotFoundException for an unknown key; test a name first with
        /// ContainsColumn or TryGetOrdinal.
        /// </summary>
        public GridColumn this[string outputName] => columns[GetOrdinal(outputName)];
        public GridColumn this[Guid identity] => columns[GetOrdinal(identity)];

        public bool ContainsColumn(string name)
        {
            return ordinals.ContainsKey(name);
        }

        public int GetOrdinal(string outputName)
        {
            return ordinals[outputName];
        }

        /// <summary>
        /// Non-throwing form of the name lookup; value is 0 when the name is absent.
        /// </summary>
        public bool TryGetOrdinal(string name, out int value)
        {
            return ordinals.TryGetValue(name, out value);
        }

        public int GetOrdinal(Guid identity)
        {
            return ordinalsByIdentity[identity];
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return columns.AsEnumerable().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return columns.GetEnumerator();
        }
    }

    public static class GridColumnExtensions
    {
        public static bool IsValueList(this GridColumn column)
        {
            return column is ValueListColumn;
        }

        /// <summary>
        /// Returns null when the column is not a ValueListColumn.
        /// </summary>
        public static ValueListColumn AsValueList(this GridColumn column)
        {
            return column as ValueListColumn;
        }
    }


    public class GridColumnFactory
    {
        /// <summary>
        /// Picks the column type matching the container's runtime type and calls its container
        /// constructor; an unlisted container type throws NotSupportedException.
        /// </summary>
        internal static GridColumn FromContainer(GridColumnContainer container, PackingContext context)
        {

            switch (container)
            {
                case TextColumnContainer textColumnContainer:
                    {
                        return new TextColumn(textColumnContainer, context);
                    }
                case NumericColumnContainer numericColumnContainer:
                    {
                        return new NumericColumn(numericColumnContainer, context);
                    }
                case CheckboxColumnContainer checkboxColumnContainer:
                    {
                        return new CheckboxColumn(checkboxColumnContainer, context);
                    }
                case ComputedColumnContainer computedColumnContainer:
                    {
                        return new ComputedColumn(computedColumnContainer, context);
                    }
                case ValueListColumnContainer valueListColumnContainer:
                    {
                        return new ValueListColumn(valueListColumnContainer, context);
                    }
                default:
                    throw new NotSupportedException();
            }

        }

    }
}
