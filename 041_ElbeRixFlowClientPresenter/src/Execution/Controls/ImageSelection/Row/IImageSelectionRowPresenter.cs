/*
 * Image selection row presenter contract; declares no members of its own.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;

public interface IImageSelectionRowPresenter : IControlPresenter<IImageSelectionRowView>
{

}
