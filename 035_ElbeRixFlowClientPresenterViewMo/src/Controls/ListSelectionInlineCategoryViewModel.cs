/*
 * Backs a collapsible category heading in an inline list selection. The presenter is kept in a
 * field because the toggle command calls it after construction. A toggle from the view only starts
 * the presenter's toggle step. The new collapsed state comes back through Update, which raises the
 * notification. Title is set once by Initialize.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;

    public class ListSelectionInlineCategoryViewModel 
        : ControlViewModel
        , IListSelectionInlineCategoryView
    {
        private readonly IListSelectionInlineCategoryPresenter _presenter;
        private readonly Cmd _toggleCommand;

        public ListSelectionInlineCategoryViewModel(IListSelectionInlineCategoryPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _toggleCommand = new Cmd(Toggle, true);

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public ICommand ToggleCommand => _toggleCommand;

        public void Initialize(string title, bool collapsed)
        {
            Title = title;
            Collapsed = collapsed;
        }

        public string Title { get; private set; }

        public bool Collapsed { get; private set; }

        /// <summary>
        /// This is the only state that changes after initialization; the title stays fixed.
        /// </summary>
        public void Update(bool collapsed)
        {
            Collapsed = collapsed;
            RaisePropertyChanged("Collapsed");
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Does not flip Collapsed itself. The stored state changes only when Update is called.
        /// </summary>
        private void Toggle()
        {
            _presenter.OnToggle.Start();
        }
    }
}
