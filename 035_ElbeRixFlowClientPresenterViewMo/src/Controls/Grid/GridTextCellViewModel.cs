/*
 * Binds one text cell of a grid detail to its presenter. Initialize fills the title and value
 * without notifying the presenter, while each later set of TextValue reports the new text.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    using Execution.Controls.Grid.Cells.Text;

    public class GridTextCellViewModel : GridDetailCellViewModel, IGridTextCellView
    {
        private readonly IGridTextCellPresenter _presenter;

        public GridTextCellViewModel(IGridTextCellPresenter presenter)
        {
            _presenter = presenter;

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public string Title { get; private set; }

        public void Initialize(string title, string value)
        {
            Title = title;
            // This writes the field, so the initial value is not echoed back to the presenter.
            _value = value;
        }

        private string _value;

        public string TextValue
        {
            get => _value;
            set
            {
                _value = value;
                // Fires on every set, even when the text is unchanged.
                _presenter.OnChangeValue.Start(_value);
            }
        }
    }
}
