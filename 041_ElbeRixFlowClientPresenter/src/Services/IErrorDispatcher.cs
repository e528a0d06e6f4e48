/*
 * Maps an error Response to a CommandResult; from this namespace, Shared.CommandResult resolves to
 * ElbeRix.Flow.Client.Presenter.Shared.CommandResult.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
// ReSharper disable ParameterOnlyUsedForPreconditionCheck.Local

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public interface IErrorDispatcher
    {
        Shared.CommandResult DispatchOnError(Response response);
    }
}
