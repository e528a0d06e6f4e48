/*
 * Declares one asynchronous call, taking no arguments, that returns the shared OpenID
 * configuration object.
 */
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;

namespace Elberix.Flow.Client.Portal2.Services.Authentication.OpenId;

public interface IOpenIdService
{
    Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration();
}
