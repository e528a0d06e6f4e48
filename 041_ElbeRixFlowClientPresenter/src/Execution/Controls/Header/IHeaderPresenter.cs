/*
 * Header control presenter contract; adds nothing beyond the general control presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;

public interface IHeaderPresenter : IControlPresenter<IHeaderView>
{

}
