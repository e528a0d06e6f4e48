/*
 * Load mask shown and hidden through two calls.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ILoadMask
    {
        void Show();
        void Hide();
    }
}
