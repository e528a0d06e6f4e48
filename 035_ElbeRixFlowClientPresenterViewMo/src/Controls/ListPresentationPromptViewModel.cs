/*
 * Holds the prompt shown for a presented list. The constructor enrols the view with its presenter
 * and starts the initialize step. Initialize stores the prompt without raising a change
 * notification.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;

    public class ListPresentationPromptViewModel
        : ControlViewModel
        , IListPresentationPromptView
    {
        public ListPresentationPromptViewModel(IListPresentationPromptPresenter presenter, Action<IControlPresenter> presenterGotFocus)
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
