/*
 * Checkbox cell in a grid detail view, linked to its presenter in both directions. Construction
 * enrols the view and starts OnInitialize. Initialize fills the title and state, and the IsChecked
 * setter reports each later change to the presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridCheckboxViewModel : GridDetailCellViewModel, IGridCheckboxCellView
    {
        private bool _isChecked;
        private readonly IGridCheckboxCellPresenter _presenter;
        public string Title { get; private set; }
        
        public GridCheckboxViewModel(IGridCheckboxCellPresenter presenter)
        {
            _presenter = presenter;
            // Enrolment comes before OnInitialize starts, so the presenter already holds this view
            // when initialization runs.
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                // The presenter is told first, then the view is notified of the new state.
                _presenter.OnChangeCheckedness.Start(_isChecked);
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
       
        public void Initialize(string title, bool isChecked)
        {
            Title = title;
            // Writes the field directly, so the initial state is not echoed back through
            // OnChangeCheckedness and no change event is raised.
            _isChecked = isChecked;
        }    
    }
}
