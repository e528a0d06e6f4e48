/*
 * Removes or switches session state and also receives app-start notifications.
 */
using System.Threading.Tasks;
using Client.Core.Session;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public interface ISessionStateSwitcher : IApplicationStartedListener
{
    Task RemoveState();
    Task SwitchState(SessionState sessionState);
}
