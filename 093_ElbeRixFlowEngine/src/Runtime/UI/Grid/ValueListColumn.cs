/*
 * Runtime column whose cells choose from value lists computed from the template's row source
 * expression through a caching resolver. A column without dependency columns computes one list and
 * shares it across all its cells. A column with dependencies computes a list per row from that
 * row's trinkets and can recalculate or reset a single row's list. Selections are saved as entry
 * keys. ClearResolverCache drops both the resolver cache and the shared list, so the next cell
 * creation or recalculation evaluates again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Engine.Text;
using Serialization = ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class ValueListColumn : GridColumn<ValueListCell>, IDependentColumn, IWritableColumn, Serialization.ICanBePacked, Serialization.ITypeConvertable
    {
        /// <summary>
        /// Shared list for columns without dependencies; null until the first cell needs it and
        /// again after ClearResolverCache.
        /// </summary>
        private ValueList globalValueList;

        public ValueListColumn(Model.UI.Grid.ValueListColumnTemplate template, string title)
            : base(template, title)
        {
            // Each constructor, including both serialization constructors, builds its own caching
            // resolver from the template.
            ValueListResolver = new CachingResolver<ValueList>(new ValueListResolver(template));
        }

        private CachingResolver<ValueList> ValueListResolver { get; }

        public Model.UI.Grid.ValueListColumnTemplate ValueListColumnTemplate => (Model.UI.Grid.ValueListColumnTemplate)Template;

        public bool IsEditableForNew => ((Model.UI.Grid.ValueListColumnTemplate)Template).EditableForNew; 

        public override T Accept<T>(IGridColumnVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void ClearResolverCache()
        {
            ValueListResolver.ClearCache();
            globalValueList = null;
        }

        private ValueTask<ValueList> CreateValueList(ITrinketSpace rowTrinkets)
        {
            return ValueListResolver.Resolve(rowTrinkets);
        }

        protected override async ValueTask<ValueListCell> CreateTypedCell(GridRow row, string sourceValueOrNull, ITrinketSpace rowTrinkets)
        {
            // When the row cannot calculate this column's value, the cell gets no list and no
            // selection, and the source value is ignored.
            if (row.CanCalculateValue(this))
            {
                var valueList = CanUseGlobalValueList
                    ? await GetOrCreateGlobalValueList(rowTrinkets)
                    : await CreateValueList(rowTrinkets);

                return new ValueListCell(valueList, sourceValueOrNull, row, this);
            }

            return new ValueListCell(null, null, row, this);
        }

        /// <summary>
        /// The shared list is used only when the template lists no dependency columns.
        /// </summary>
        private bool CanUseGlobalValueList => DependencyColumnIdentities.Any() == false;

        private async ValueTask<ValueList> GetOrCreateGlobalValueList(ITrinketSpace trinkets)
        {
            // The trinkets of the first row that needs the list decide its contents; later rows
            // reuse it unchanged.
            if (globalValueList == null)
                globalValueList = await CreateValueList(trinkets);
            return globalValueList;
        }

        public override IComparer<GridRow> CreateRowComparer() => new DisplayValueComparer(Identity);

        /// <summary>
        /// The other columns that the value list of this column depends on.
        /// </summary>
        public IEnumerable<System.Guid> DependencyColumnIdentities => ValueListColumnTemplate.DependencyColumnIdentities;

        /// <summary>
        /// Recalculates the values of the value list cell of the given row.
        /// </summary>
        public async Task Recalculate(ITrinketSpace trinkets, System.Guid rowId)
        {
            var cell = this[rowId];
            // Goes through the caching resolver, so a cached list may be returned; Update then
            // keeps the current key if the new list contains it.
            var newValueList = await CreateValueList(trinkets);
            await cell.Update(newValueList);
        }

        /// <summary>
        /// Resets the value list cell of the given row. The value list will not be evaluated.
        /// </summary>
        public Task Reset(System.Guid rowId)
        {
            // Passing null clears the cell's list and selection without evaluating the row source.
            return this[rowId].Update(null);
        }

        public string SaveValue(System.Guid rowId)
        {
            // Returns the selected key, or null when nothing is selected.
            return this[rowId].SelectedEntryKeyOrNull;
        }

        #region Serialization

        Serialization.PackingContainer Serialization.ICanBePacked.Pack(Serialization.PackingContext packingContext) => Pack(packingContext);

        public ValueListColumn(Packed.PackedGridColumn packed, Serialization.PackingContext context) : base(packed, context)
        {
            ValueListResolver = new CachingResolver<ValueList>(new ValueListResolver(ValueListColumnTemplate));
        }

        internal ValueListColumn(TypeConverters.Containers.ValueListColumnContainer container, Serialization.PackingContext context) : base(container, context)
        {
            ValueListResolver = new CachingResolver<ValueList>(new ValueListResolver(ValueListColumnTemplate));
        }

        #endregion Serialization
    }
}
