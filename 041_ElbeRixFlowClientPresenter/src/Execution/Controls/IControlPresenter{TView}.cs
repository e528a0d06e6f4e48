/*
 * Presenter bound to a view type. Because TView is declared with in, it also accepts more derived
 * views.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlPresenter<in TView> : IControlPresenter
    {
        Unenroller Enrol(TView view);
        void Initialize(TView view);
    }
}
