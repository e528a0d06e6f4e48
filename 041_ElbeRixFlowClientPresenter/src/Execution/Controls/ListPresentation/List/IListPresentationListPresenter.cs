/*
 * Presenter contract for the whole presented list; its row click command carries the clicked
 * ListPresentationPosition.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
    public interface IListPresentationListPresenter : IControlPresenter<IListPresentationListView>
    {
        Shared.IStartableCommand<ListPresentationPosition> OnRowClick { get; }
    }
}
