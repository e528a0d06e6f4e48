/*
 * Server session contract: connect to an address, read the server name, disconnect, log out
 * normally or through OpenID, and take back a session. Four of the calls return a Response.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter
{
    public interface IAppSource
    {
        Task<Response> Connect(FlowServerAddress address);
        string CurrentServerName();
        ValueTask Disconnect();

        Task<Response> LogoutOpenId();

        Task<Response> Logout();

        Task<Response> TakeBackSession();
    }
}
