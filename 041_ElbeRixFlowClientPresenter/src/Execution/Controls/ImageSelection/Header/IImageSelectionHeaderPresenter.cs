/*
 * Image selection header presenter contract; adds nothing to the general control presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;

public interface IImageSelectionHeaderPresenter : IControlPresenter<IImageSelectionHeaderView>
{

}
