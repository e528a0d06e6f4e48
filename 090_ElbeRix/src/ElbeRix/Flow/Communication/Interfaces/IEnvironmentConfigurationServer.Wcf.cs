using Elberix.Flow.Communication.DC.Administration;
using System.ServiceModel;
using System.Collections.Generic;
using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.Environment;

namespace Elberix.Flow.Communication.Interfaces
{
    /// <summary>
    /// Services related to an environment.
    /// </summary>
    /// <typeparam name="TSession"></typeparam>
    public interface IEnvironmentConfigurationServer<TSession> : IFlowServerGateway
    {
        #region Language

        /// <summary>
        /// Gets the languages.
        /// </summary>
        /// <returns>List of SharedLanguage.</returns>
        FlowServerResponse<List<SharedLanguage>> GetLanguages(TSession session);

        /// <summary>
        /// Save a language if the culture exists on the server.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <param name="language">Language to save.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveLanguage(TSession session, SharedLanguage language);

        /// <summary>
        /// Removes a language.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <param name="code">The language code.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> RemoveLanguage(TSession session, string code);

        #endregion

        /// <summary>
        /// Gets mandatory server version and customer identifier and returns with customer information if it exists in the DB.
        /// </summary>
        /// <param name="sitting">Session.</param>
        /// <returns></returns>
        FlowServerResponse<SharedCustomerExtendedInfo> GetCustomerExtendedInfo(TSession sitting);

        /// <summary>
        /// Check violations.
        /// </summary>
        /// <param name="sitting"></param>
        FlowServerResponse<List<SharedLicenseViolation>> CheckLicence(TSession sitting);

        /// <summary>
        /// Gets the general license information.
        /// </summary>
        /// <param name="sitting"></param>
        FlowServerResponse<SharedLicenseInfo> GetLicenceInfo(TSession sitting);

        /// <summary>
        /// Returns the status of the license.
        /// </summary>
        /// <param name="sitting"></param>
        FlowServerResponse<SharedLicenseFilesReadResult> GetLicenceFiles(TSession sitting);

        /// <summary>
        /// Updates the license file
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="licenseFileSignedData">The new license file contents.</param>
        FlowServerResponse<bool?> UpdateLicenceFile(TSession sitting, string licenseFileSignedData);


        /// <summary>
        /// Gets the Flow Home related information.
        /// </summary>
        /// <param name="sitting"></param>
        FlowServerResponse<SharedFlowHomeInfo> GetFlowHomeInfo(TSession sitting);
    }
}
