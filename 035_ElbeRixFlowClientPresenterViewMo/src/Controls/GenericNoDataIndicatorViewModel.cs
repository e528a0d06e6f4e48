/*
 * View model holding a single text from its presenter. The constructor enrols and starts
 * initialization, and Initialize stores the text without raising a change notice.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using Execution.Controls;

    public class GenericNoDataIndicatorViewModel : ControlViewModel, IGenericNoDataIndicatorView
    {
        public GenericNoDataIndicatorViewModel(
            IGenericNoDataIndicatorPresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public string Text { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public void Initialize(string text) => Text = text;
    }
}
