/*
 * Backs a link control that shows a large and a small text for a link of a given type. The
 * constructor wires the open command to the presenter, then enrols the view and starts
 * initialization. Initialize stores the display values without raising notifications.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;

    public class LinkViewModel
        : ControlViewModel
        , ILinkView
    {
        private readonly Cmd _openLinkCommand;

        public LinkViewModel(ILinkPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            // This class never changes the command's enabled state, so it stays as it was
            // constructed for the control's whole lifetime.
            _openLinkCommand = new Cmd(() => presenter.OnRequestOpenLink.Start(), true);

            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public void Initialize(string large, string small, LinkType type)
        {
            Large = large;
            Small = small;
            LinkType = type;
        }

        public ICommand OpenLinkCommand
        {
            get { return _openLinkCommand; }
        }

        public string Large { get; private set; }

        public string Small { get; private set; }

        public LinkType LinkType { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
