/*
 * Presenter contract for the generic no-data indicator control; declares no members.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls;

public interface IGenericNoDataIndicatorPresenter : IControlPresenter<IGenericNoDataIndicatorView>
{

}
