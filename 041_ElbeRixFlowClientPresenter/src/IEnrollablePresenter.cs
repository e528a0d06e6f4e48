/*
 * Binds a presenter to a view with Enrol and releases it with Unenrol.
 */
namespace ElbeRix.Flow.Client.Presenter
{
    public interface IEnrollablePresenter<out TPresenter, in TView>
        where TView : class
    {
        TPresenter Enrol(TView view);
        void Unenrol();
    }
}
