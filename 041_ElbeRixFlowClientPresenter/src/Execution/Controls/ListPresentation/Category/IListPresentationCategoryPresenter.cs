/*
 * List presentation category presenter contract; adds nothing to the general control presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;

public interface IListPresentationCategoryPresenter : IControlPresenter<IListPresentationCategoryView>
{

}
