/*
 * Showing flag switched by SetShowing and SetHiding and read through IsShowing.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IThiefState
    {
        bool IsShowing { get; }

        void SetShowing();
        void SetHiding();
    }
}
