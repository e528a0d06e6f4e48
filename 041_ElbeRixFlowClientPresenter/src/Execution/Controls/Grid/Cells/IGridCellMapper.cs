/*
 * Visitor over the five grid cell kinds: each method takes one kind's presenter and returns a T,
 * and IGridCellSelector.Select accepts such a mapper and returns its T. Adding a cell kind means a
 * new method here that every mapper must implement; the out variance lets a mapper of a derived T
 * stand in for one of its base type.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells
{
    public interface IGridCellMapper<out T>
    {
        T TextCell(IGridTextCellPresenter presenter);
        T ValueListCell(IGridValueListCellPresenter presenter);
        T CheckBoxCell(IGridCheckboxCellPresenter presenter);
        T StaticCell(IGridStaticCellPresenter presenter);
        T NumericCell(IGridNumericCellPresenter presenter);
    }
}
