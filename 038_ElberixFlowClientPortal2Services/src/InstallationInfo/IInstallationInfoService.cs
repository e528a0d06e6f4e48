/*
 * Declares sending portal information to flow home for a given endpoint string.
 */
namespace Elberix.Flow.Client.Portal2.Services.InstallationInfo
{
    public interface IInstallationInfoService
    {
        void SendPortal2InfoToFlowHome(string portal2Endpoint);
    }
}
