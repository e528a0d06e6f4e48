/*
 * Runs a launch request asynchronously and reports through the initiator passed with it.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

public interface IApplicationLauncher
{
	Task LaunchAsync(LaunchRequest request, IAppLaunchInitiator initiator);
}
