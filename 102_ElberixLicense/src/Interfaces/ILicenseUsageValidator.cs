/*
 * Contract for checking a Flow server license usage, either in full or only the expiry and
 * identity fields of a certificate against values measured on the running machine.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Home.Common.License;
using ElbeRix.Flow.Home.Communication.DC.License.Content;

namespace Elberix.License.Interfaces
{
    public interface ILicenseUsageValidator
    {
        List<LicenseViolationReason> ValidateFlowServerLicenseUsage(LicenseUsage<FlowServerUsageRights> licenseUsage);
        /// <summary>
        /// Returns a lazy sequence of reasons, one per failed check; an empty sequence means all
        /// checks passed.
        /// </summary>
        IEnumerable<LicenseViolationReason>
            ValidateSensitiveData(CertificateContents<FlowServerUsageRights> contents, DateTime measureDate,
                string machineName, string domainName, string motherBoardId, string azureId, string flowServerAddress);
    }
}
