/*
 * License check that accepts every path, domain and host without reading anything.
 */
namespace ElbeRix.Portal.Services.License
{
    public class LocalLicenseService : ILicenseService
    {
        public bool IsValid(string licensePath, string domain, string host)
        {
            return true;
        }
    }
}
