/*
 * Enrol attaches a view and returns an Unenroller; TView is contravariant.
 */
namespace ElbeRix.Flow.Client.Presenter;

public interface IViewPresenter<in TView>
{
    Unenroller Enrol(TView view);
}
