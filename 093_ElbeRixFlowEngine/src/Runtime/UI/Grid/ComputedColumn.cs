/*
 * Gives a grid column cells whose value is resolved from the template's value template rather than
 * taken from source data. Every constructor path builds the same caching resolver, so cell
 * creation, Recalculate and Reset all go through ComputeValue or the empty string trinket. Rows
 * sort by the cells' display text, compared ordinally.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class ComputedColumn : GridColumn<ComputedCell>, IDependentColumn, ICanBePacked, ITypeConvertable
    {
        public ComputedColumn(ComputedColumnTemplate template, string title)
            : base(template, title)
        {
            // The resolver is built once per column and reused for every row; it reads
            // ValueTemplate through Template, which the base constructor has already set.
            Resolver = new CachingResolver<Data.Trinket>(new TemplateStringResolver(this.ComputedColumnTemplate.ValueTemplate));
        }

        public ComputedColumnTemplate ComputedColumnTemplate => (ComputedColumnTemplate)Template;

        private CachingResolver<Data.Trinket> Resolver { get; set; }

        protected override async ValueTask<ComputedCell> CreateTypedCell(GridRow row, string sourceValueOrNull, ITrinketSpace trinkets)
        {
            // A row that cannot calculate this column still gets a cell, holding an empty string
            // trinket instead of a resolved value; sourceValueOrNull plays no part.
            return row.CanCalculateValue(this)
                ? new ComputedCell(await ComputeValue(trinkets), row, this)
                : new ComputedCell(Data.StringTrinket.Empty, row, this);
        }

        public override T Accept<T>(IGridColumnVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Any exception from resolving is swallowed and turned into an empty string trinket, so a
        /// failing template yields a blank cell instead of failing cell creation or Recalculate.
        /// </summary>
        private async ValueTask<Data.Trinket> ComputeValue(ITrinketSpace trinkets)
        {
            try
            {
                return await Resolver.Resolve(trinkets);
            }
            catch
            {
                return Data.StringTrinket.Empty;
            }
        }

        /// <summary>
        /// Compares display text, not the underlying trinket, ordinally: "10" sorts before "9"
        /// because '1' precedes '9'.
        /// </summary>
        public override IComparer<GridRow> CreateRowComparer()
        {
            return new DisplayValueComparer(this.Identity);
        }

        public IEnumerable<Guid> DependencyColumnIdentities => ComputedColumnTemplate.DependencyColumnIdentities;

        /// <summary>
        /// Finds this row's cell through the typed indexer, resolves again from the given trinket
        /// space and pushes the result into the cell; unlike CreateTypedCell it does not check
        /// row.CanCalculateValue.
        /// </summary>
        public async Task Recalculate(ITrinketSpace trinkets, Guid rowId)
        {
            var targetCell = this[rowId];
            var computedValue = await ComputeValue(trinkets);
            await targetCell.Update(computedValue);
        }

        public async Task Reset(Guid rowId)
        {
            var targetCell = this[rowId];
            await targetCell.Update(Data.StringTrinket.Empty);
        }

        #region packing
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return Pack(packingContext);
        }

        public ComputedColumn(PackedGridColumn packed, PackingContext context) : base(packed, context)
        {
            Resolver = new CachingResolver<Data.Trinket>(new TemplateStringResolver(this.ComputedColumnTemplate.ValueTemplate));
        }
        #endregion

        #region TypeConverters
        internal ComputedColumn(ComputedColumnContainer container, PackingContext context) : base(container, context)
        {
            Resolver = new CachingResolver<Data.Trinket>(
                new TemplateStringResolver(this.ComputedColumnTemplate.ValueTemplate));
        }
        #endregion
    }

    public class DisplayValueComparer : IComparer<GridRow>
    {
        private readonly Guid _columnId;

        public DisplayValueComparer(Guid columnId)
        {
            _columnId = columnId;
        }

        /// <summary>
        /// The same instance returns 0 at once; otherwise both rows' cells are looked up by column
        /// identity and compared by char code, case-sensitive.
        /// </summary>
        public int Compare(GridRow x, GridRow y)
        {
            if(ReferenceEquals(x, y))
            {
                return 0;
            }

            return string.Compare(
                x[_columnId].DisplayText,
                y[_columnId].DisplayText,
                StringComparison.Ordinal);
        }
    }


}
