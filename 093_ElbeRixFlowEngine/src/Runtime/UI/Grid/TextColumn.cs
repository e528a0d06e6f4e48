/*
 * Runtime column whose cells are TextCell instances. It creates cells from stored source strings,
 * exposes the editable flags of its input column template, sorts rows by display value and returns
 * a row's text for saving. It can also be rebuilt from a packed form or from a converter
 * container.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Serialization = ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class TextColumn : GridColumn<TextCell>, Serialization.ICanBePacked, IWritableColumn, Serialization.ITypeConvertable
    {
        public TextColumn(Model.UI.Grid.InputColumnTemplate template, string title)
            : base(template, title) { }

        protected override ValueTask<TextCell> CreateTypedCell(GridRow row, string sourceValueOrNull, ITrinketSpace trinkets)
        {
            // A missing source value becomes an empty string, so new cells never start with null
            // text.
            return new ValueTask<TextCell>(new TextCell(sourceValueOrNull ?? "", row, this));
        }

        public override T Accept<T>(IGridColumnVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #region Serialization

        /// <summary>
        /// Forwards the explicit interface call to the inherited Pack method.
        /// </summary>
        Serialization.PackingContainer Serialization.ICanBePacked.Pack(Serialization.PackingContext packingContext) => Pack(packingContext);

        public TextColumn(Packed.PackedGridColumn packed, Serialization.PackingContext context) : base(packed, context) { }

        internal TextColumn(TypeConverters.Containers.TextColumnContainer container, Serialization.PackingContext context) : base(container, context) { }

        #endregion Serialization

        /// <summary>
        /// Both flags cast the template to InputColumnTemplate, and that cast throws if the
        /// template has another type.
        /// </summary>
        public bool IsEditable => ((Model.UI.Grid.InputColumnTemplate)Template).IsEditable;

        public bool IsEditableForNew => ((Model.UI.Grid.InputColumnTemplate)Template).EditableForNew;

        public override IComparer<GridRow> CreateRowComparer() => new DisplayValueComparer(Identity);

        /// <summary>
        /// Looks up the cell by row id through the base indexer and returns its current text.
        /// </summary>
        public string SaveValue(System.Guid rowId)
        {
            return this[rowId].Value;
        }
    }
}
