/*
 * List presentation prompt presenter contract; declares no members beyond the control presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;

public interface IListPresentationPromptPresenter : IControlPresenter<IListPresentationPromptView>
{

}
