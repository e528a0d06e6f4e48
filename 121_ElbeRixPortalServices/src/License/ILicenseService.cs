namespace ElbeRix.Portal.Services.License
{
    /// <summary>
    /// Interface for license service.
    /// </summary>
    public interface ILicenseService
    {
        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="domain"></param>
        /// <param name="host"></param>
        /// <returns></returns>
        bool IsValid(string licensePath, string domain, string host);
    }
}
