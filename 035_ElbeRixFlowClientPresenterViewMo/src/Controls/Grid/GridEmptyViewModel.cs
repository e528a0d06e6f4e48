/*
 * A grid's empty-state view model. The constructor enrols the view with its presenter and then
 * starts the presenter's OnInitialize. Initialize stores the message text, the add text and the
 * add permission.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridEmptyViewModel : ControlViewModel, IGridEmptyView
    {
        public GridEmptyViewModel(IGridEmptyPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            // Enrol runs before OnInitialize.Start, so this view is already registered when
            // initialization starts.
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public bool AllowAdd { get; private set; }
        public string AddText { get; private set; }
        public string Text { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// All three properties are set without RaisePropertyChanged, so values set after a binding
        /// has read them are not announced.
        /// </summary>
        public void Initialize(string text, string addText, bool allowAdd)
        {
            Text = text;
            AddText = addText;
            AllowAdd = allowAdd;
        }
    }
}
