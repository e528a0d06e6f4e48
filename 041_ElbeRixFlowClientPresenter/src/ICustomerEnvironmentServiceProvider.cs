/*
 * Loads environments asynchronously and clears them synchronously.
 */
namespace ElbeRix.Flow.Client.Presenter;

public interface ICustomerEnvironmentServiceProvider
{
    ValueTask LoadEnvironments();

    void ClearEnvironments();
}
