/*
 * Turns each grid cell presenter kind into its detail view model, acting as the mapper that
 * IGridCellSelector.Select calls back into from GridDetailViewModel.Initialize. Each method
 * creates a new view model for the given presenter. The checkbox view model's constructor enrols
 * with and starts its presenter, so mapping that cell also starts the cell's presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridDetailViewModelMapper : IGridCellMapper<GridDetailCellViewModel>
    {
        public GridDetailCellViewModel CheckBoxCell(IGridCheckboxCellPresenter presenter) => new GridCheckboxViewModel(presenter);

        public GridDetailCellViewModel NumericCell(IGridNumericCellPresenter presenter) => new GridNumericViewModel(presenter);

        public GridDetailCellViewModel StaticCell(IGridStaticCellPresenter presenter) => new GridStaticCellViewModel(presenter);

        public GridDetailCellViewModel TextCell(IGridTextCellPresenter presenter) => new GridTextCellViewModel(presenter);

        public GridDetailCellViewModel ValueListCell(IGridValueListCellPresenter presenter) => new GridValueListCellViewModel(presenter);
    }
}
