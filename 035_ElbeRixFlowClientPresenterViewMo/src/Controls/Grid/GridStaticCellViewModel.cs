/*
 * Read-only text cell in a grid detail view. The constructor enrols with the presenter and starts
 * OnInitialize. Initialize sets the title and text without notification, and UpdateText replaces
 * the text and notifies.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridStaticCellViewModel : GridDetailCellViewModel, IGridStaticCellView
    {
        public GridStaticCellViewModel(IGridStaticCellPresenter presenter)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public string Title { get; private set; }
        /// <summary>
        /// The public setter raises no notification; UpdateText is the path that notifies.
        /// </summary>
        public string Text { get; set; }

        public void Initialize(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public void UpdateText(string text)
        {
            Text = text;
            RaisePropertyChanged("Text");
            // After the Text notification, it also invokes the inherited PropertyChangedAction.
            PropertyChangedAction();
        }
    }
}
