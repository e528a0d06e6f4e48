/*
 * Write side of the environment page: load environments, then select one.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Env;

public interface IEnvironmentViewMutator
{
    ValueTask SelectEnvironment(EnvironmentId environmentId);

    ValueTask LoadEnvironments();
}
