/*
 * Callback contract with a single notification that an app has started.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl;

public interface IApplicationStartedListener
{
    void OnAppStarted();
}
