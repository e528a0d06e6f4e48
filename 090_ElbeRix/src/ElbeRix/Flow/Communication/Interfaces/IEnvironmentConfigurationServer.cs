/*
 * Declares environment-level operations for language upkeep, customer info, licence checks and
 * licence files, and flow home info. Each returns a FlowServerResponse asynchronously. TSession is
 * not marked in, so unlike most sibling interfaces this one is invariant in its session type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IEnvironmentConfigurationServer<TSession> : IFlowServerGateway
    {
        //Basic Environment Configuration
        Task<FlowServerResponse<List<SharedLanguage>>> GetLanguages(TSession session);
        Task<FlowServerResponse<bool?>> SaveLanguage(TSession session, SharedLanguage language);
        /// <summary>
        /// A language is removed by its code string, while SaveLanguage takes the whole
        /// SharedLanguage.
        /// </summary>
        Task<FlowServerResponse<bool?>> RemoveLanguage(TSession session, string code);
        Task<FlowServerResponse<DC.SharedCustomerExtendedInfo>> GetCustomerExtendedInfo(TSession sitting);
        Task<FlowServerResponse<List<SharedLicenseViolation>>> CheckLicence(TSession sitting);
        Task<FlowServerResponse<SharedLicenseInfo>> GetLicenceInfo(TSession sitting);
        Task<FlowServerResponse<SharedLicenseFilesReadResult>> GetLicenceFiles(TSession sitting);
        /// <summary>
        /// The licence file is passed as one string of signed data rather than as a file or stream.
        /// </summary>
        Task<FlowServerResponse<bool?>> UpdateLicenceFile(TSession sitting, string licenseFileSignedData);
        Task<FlowServerResponse<SharedFlowHomeInfo>> GetFlowHomeInfo(TSession sitting);
    }
}
