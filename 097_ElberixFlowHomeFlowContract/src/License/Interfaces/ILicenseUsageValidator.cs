/*
 * Checks flow server license usage, and checks certificate contents against a measurement date and
 * the host's machine, domain, motherboard, Azure and server address values.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.License.Interfaces
{
    public interface ILicenseUsageValidator
    {
        List<LicenseViolationReason> ValidateFlowServerLicenseUsage(LicenseUsage<FlowServerUsageRights> licenseUsage);
        IEnumerable<LicenseViolationReason> ValidateSensitiveData(CertificateContents<FlowServerUsageRights> contents, DateTime measureDate,  string machineName, string domainName, string motherBoardId, string azureId, string flowServerAddress);
    }
}
