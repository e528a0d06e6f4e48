/*
 * Holds the prompt shown above an image selection. The constructor enrols the view with its
 * presenter and starts the presenter's initialize step. Initialize stores the prompt without
 * raising a change notification, and nothing else in this class changes it later.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;

    public class ImageSelectionHeaderViewModel
        : ControlViewModel
        , IImageSelectionHeaderView
    {
        public ImageSelectionHeaderViewModel(IImageSelectionHeaderPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public string Prompt { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string prompt)
        {
            Prompt = prompt;
        }
    }
}
