/*
 * One data row in a grid, holding its cells and identified by RowId. Selection state is not stored
 * here. IsSelected reads a supplied delegate, and writes go to a supplied action along with the
 * row's id, so whoever owns those delegates holds the actual state. Equality and hash code use
 * only RowId, so two instances for the same row match in sets and lookups even if their cells
 * differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridRowViewModel : ViewModel, IEquatable<GridRowViewModel>
    {
        readonly Func<bool> _isSelected;
        readonly Action<GridRowId, bool> _selectAction;
        readonly bool _isDeletable;
        readonly bool _isSelectable;

        public GridRowViewModel(
            IEnumerable<GridCellViewModel> cells,
            GridRowId rowId,
            Func<bool> isSelected,
            Action<GridRowId, bool> selectAction,
            bool isDeletable,
            bool isSelectable,
            bool isReadOnly)
        {
            RowId = rowId;
            IsReadOnly = isReadOnly;
            // The sequence is enumerated once into a new list, so later changes to the source do
            // not alter this row's cells.
            Cells = cells.ToList();
            _isSelected = isSelected;
            _selectAction = selectAction;
            _isDeletable = isDeletable;
            _isSelectable = isSelectable;
        }

        public List<GridCellViewModel> Cells { get; }

        public GridRowId RowId { get; }
        public bool IsReadOnly { get; }

        public bool IsSelected
        {
            get => _isSelected();
            set
            {
                // The setter does not check IsSelectable. After the action runs, the getter
                // returns whatever the delegate now reports.
                _selectAction(RowId, value);
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsSelectable()
        {
            // A deletable row counts as selectable: isSelectable false with isDeletable true still
            // gives true.
            return _isSelectable || _isDeletable;
        }

        public bool Equals(GridRowViewModel other)
        {
            // Null gives false. Any row with an equal RowId is equal, whatever its cells or flags.
            return other != null && RowId.Equals(other.RowId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GridRowViewModel);
        }

        public override int GetHashCode()
        {
            return RowId.GetHashCode();
        }
    }
}
