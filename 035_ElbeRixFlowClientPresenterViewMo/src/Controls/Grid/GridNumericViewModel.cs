/*
 * Editable numeric grid cell whose Value is sent back to the presenter on every assignment.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridNumericViewModel : GridDetailCellViewModel, IGridNumericCellView
    {
        decimal? _value;
        readonly IGridNumericCellPresenter _presenter;

        public GridNumericViewModel(
            IGridNumericCellPresenter presenter)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public string Title { get; private set; }
        public void Initialize(string title, decimal? value)
        {
            Title = title;
            // Writes the backing field directly, bypassing the Value setter, so the initial value
            // is not reported through OnChangeValue.
            _value = value;
        }

        public decimal? Value
        {
            get => _value;
            set
            {
                _value = value;
                // Runs on every set, even when the value is unchanged or null. No PropertyChanged
                // is raised here.
                _presenter.OnChangeValue.Start(_value);
            }
        }
    }
}
