/*
 * Holds the heading text of a category in a presented list. The constructor enrols the view with
 * its presenter and starts the initialize step. Initialize stores the text without raising a
 * change notification.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;

    public class ListPresentationCategoryViewModel
        : ControlViewModel
        , IListPresentationCategoryView
    {
        public ListPresentationCategoryViewModel(IListPresentationCategoryPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public string Text { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string text)
        {
            Text = text;
        }
    }
}
