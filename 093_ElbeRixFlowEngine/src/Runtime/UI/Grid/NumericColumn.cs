/*
 * Numeric column of a grid. It builds NumericCell instances from raw strings, saves cell values as
 * invariant-culture text, and supplies a row comparer for sorting by this column. The extra
 * constructors rebuild the column from packed or type-converter containers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class NumericColumn : GridColumn<NumericCell>, ICanBePacked, IWritableColumn, ITypeConvertable
    {
        public NumericColumn(NumericColumnTemplate template, string title) : base(template, title)
        {}

        /// <summary>
        /// A string that NumericTrinket.TryParse rejects gives a cell with no value rather than an
        /// error.
        /// </summary>
        protected override ValueTask<NumericCell> CreateTypedCell(GridRow row, string sourceValueOrNull, ITrinketSpace trinkets)
        {
            decimal? value = null;
            if (NumericTrinket.TryParse(sourceValueOrNull, out var nv))
            {
                value = nv.Value;
            }

            return new ValueTask<NumericCell>(new NumericCell(row, this, value));
        }

        public  override System.Collections.Generic.IComparer<GridRow> CreateRowComparer()
        {
            return new Comparer(this.Identity);
        }

        public override T Accept<T>(IGridColumnVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #region Item Serialization

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return Pack(packingContext);
        }

        public NumericColumn(PackedGridColumn packed, PackingContext context) : base(packed, context)
        {
        }

        #endregion       
        #region TypeConverter Serialization

        internal NumericColumn(NumericColumnContainer container, PackingContext context) : base(container, context)
        {
        }

        #endregion

        public bool IsEditable => ((InputColumnTemplate)Template).IsEditable;
        public bool IsEditableForNew => ((InputColumnTemplate)Template).EditableForNew;
        /// <summary>
        /// Gives an empty string for an empty cell, otherwise the decimal in the invariant culture.
        /// For example, 1234.5 becomes "1234.5" whatever the user's culture; this is the column's
        /// entry in GridRow.SaveValues.
        /// </summary>
        public string SaveValue(Guid rowId) => !this[rowId].HasValue ? string.Empty : this[rowId].Value.Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Orders rows ascending by this column's value and puts rows with a value before rows
        /// without one.
        /// </summary>
        class Comparer : IComparer<GridRow>
        {
            readonly Guid _columnId;

            public Comparer(Guid columnId)
            {
                _columnId = columnId;
            }

            /// <summary>
            /// The same row instance returns 0 at once. Examples: 2 vs 5 is negative, 2 vs empty is
            /// -1, empty vs 5 is 1, and two empty cells compare equal. Each row's cell for the
            /// column must be a NumericCell, or the cast throws.
            /// </summary>
            public  int Compare(GridRow x, GridRow y)
            {
                if (x == y)
                {
                    return 0;
                }

                var valueX = ((NumericCell)x[_columnId]);
                var valueY = ((NumericCell)y[_columnId]);

                if (valueX.Value.HasValue && valueY.Value.HasValue)
                {
                    return valueX.Value.Value.CompareTo(valueY.Value.Value);
                }
                else if ((valueX.Value.HasValue && !valueY.Value.HasValue))
                {
                    return -1;
                }
                else if (!valueX.Value.HasValue && valueY.Value.HasValue)
                {
                    return 1;
                }

                return 0;
            }
        }
    }
}
