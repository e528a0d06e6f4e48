/*
 * Holds the read-only text of a header control. The constructor enrols the view with its presenter
 * and starts initialization. The explicit IHeaderView.Initialize stores the text and raises no
 * change notification.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;

    public class HeaderViewModel
        : ControlViewModel
        , IHeaderView
    {
        public HeaderViewModel(IHeaderPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public string Text { get; private set; }

        void IHeaderView.Initialize(string value)
        {
            Text = value;
        }
    }
}
