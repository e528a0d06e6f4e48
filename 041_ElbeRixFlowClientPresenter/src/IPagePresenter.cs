/*
 * Attaches a view and returns an Unenroller.
 */
namespace ElbeRix.Flow.Client.Presenter
{
    public interface IPagePresenter<TView>
    {
        Unenroller Enrol(TView view);
    }
}
